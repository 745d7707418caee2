/*
 * Shows and edits an HCM 2010 two-way stop node in a property grid that is bound to a single view
 * model, and reruns the two-way stop computation whenever that view model raises PropertyChanged.
 * FormCreate must run first, because it creates viewModel, which every other member dereferences.
 * FormPrepare or SetNodeApproachProject then picks the node from the main frame and calls
 * UpdateData. DataChanged initializes the intersection data and calls the computation; when that
 * does not end in an error, it recalculates network values instead. Rows built in code are tracked
 * in _codeCreatedRows, so UpdateData can rebuild them when the network switches between metric and
 * imperial units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM2010
{
  public partial class HCM2010TWSCNodeForm : PropertyForm
  {
    /// <summary>
    /// Grid positions for the rows built in code. They are inserted in ascending order, so each
    /// index assumes the earlier inserts have already shifted the list, and moving one index shifts
    /// every later row.
    /// </summary>
    public const int HCM2010RowXCoordinateIndex = 2;
    public const int HCM2010RowYCoordinateIndex = 3;
    public const int HCM2010RowZCoordinateIndex = 4;

    public const int HCM2010RowHCMNodeCtrlTypeIndex = 8;
    public const int HCM2010RowHCMNodeDelayIndex = 9;
    public const int HCM2010RowHCMNodeLOSIndex = 10;
    public const int HCM2010RowAnalysisPeriodIndex = 11;
    public const int HCM2010RowPedWalkingSpdIndex = 12;
    public const int HCM2010RowIncludeUpstreamSignalInAnalysisIndex = 13;
    
    /// <summary>
    /// Unit system the current code-built rows were made for; UpdateData compares it with the
    /// network's mIsMetric to decide whether to rebuild them.
    /// </summary>
    private bool _bMetric = false;

    /// <summary>
    /// Holds only viewModel, because the grid's ItemsSource takes a collection.
    /// </summary>
    protected ObservableCollection<HCM2010TWSCNodeViewModel> viewModelItems;
    protected HCM2010TWSCNodeViewModel viewModel;

    /// <summary>
    /// Outcome of the last DataChanged run, returned by UpdateDataTWSC. DataChanged resets it to 0
    /// and sets it to 1 only when ComputationHCM2010TWSC returns 1, which that method treats as the
    /// error case. It starts at 1 before any run.
    /// </summary>
    private int _computeResult = 1;
    /// <summary>
    /// Rows inserted by SetHCM2010TWSCNodeRows, kept so that RemoveHCM2010Rows can detach and
    /// remove exactly those rows.
    /// </summary>
    private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();


    public override SynchroStudioCore.Synchro.SynProject PropFormProject
    {
      get
      {
        return viewModel.Project;
      }
      set
      {
        viewModel.Project = value;
      }
    }

    /// <summary>
    /// The setter looks the id up in the active network of viewModel.Project, so Project must be
    /// assigned first.
    /// </summary>
    public override int PropFormNodeId
    {
      get
      {
        return viewModel.NodeId;
      }
      set
      {
        viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
      }
    }


    /// <summary>
    /// The form works at node level: it always reports approach 0 and ignores assignments.
    /// </summary>
    public override int PropFormApproachId
    {
      get
      {
        return 0;
      }
      set
      {
      }
    }

    /// <summary>
    /// Returns a reference to the view model's own field, so the ref argument in
    /// ComputationHCM2010TWSC reads and writes the view model's storage.
    /// </summary>
    public ref HCM2010_InStructPtrTWSC HCMInPtrTWSC
    {
      get
      {
        return ref viewModel.HCMInPtrTWSC;
      }
    }

    public HCM2010TWSCNodeForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Also called by ComputationHCM2010TWSC after it logs a computation error, which takes the
    /// user back to the map.
    /// </summary>
    public void CloseBoxClick(object Sender, RoutedEventArgs e)
    {
      SynMainFrmModel.frmSynchroMain.OpenMapView();
    }

    /// <summary>
    /// If the main frame has a multiple-node list, SetIMulti clears Node and loads that selection.
    /// Otherwise SetNodeApproachProject is called with the frame's current approach, and a positive
    /// approach hides the form instead of loading it.
    /// </summary>
    protected override void FormPrepare()
    {
      viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());

      viewModel.MultipleNodes.Clear();
      SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
      SynMainFrmModel.frmSynchroMain.DoClearCoords();
      if (viewModel.MultipleNodes.Count > 0)
      {
        SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
      }
      else
      {
        SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
      }

      // The current form type is reported to the main frame only when this form is not owned by an
      // HCM2010TWSCForm.
      if (!(OwnerForm is HCM2010TWSCForm))
      {
        SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
      }
    }

    protected override void OnOwnerChanged()
    {
      PropertyGrid.Title = "HCM 2010 Intersection";
    }

    /// <summary>
    /// The order matters: viewModel and its Project must exist before SetHCM2010TWSCNodeRows, which
    /// reads mIsMetric from the project's active network. Node is cleared at the end, so no node is
    /// shown until one is prepared.
    /// </summary>
    public void FormCreate(object Sender, EventArgs e)
    {
      base.FormCreate(Sender, e);

      viewModelItems = new ObservableCollection<HCM2010TWSCNodeViewModel>();
      viewModel = new HCM2010TWSCNodeViewModel();
      viewModelItems.Add(viewModel);

      viewModel.MultipleNodes.Clear();
      // Every property change on the view model reruns the computation through DataChanged.
      viewModel.PropertyChanged += DataChanged;
      viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

      SetupGrid(PropertyGrid, false);

      SetHCM2010TWSCNodeRows();

      Panel1.Visibility = Visibility.Collapsed;
      viewModel.Node = null;
    }

    /// <summary>
    /// The approach number is the third character of the sender's Name; for example, a name whose
    /// third character is '3' gives approach 3. A nonzero approach with no adjacent node is
    /// ignored, 5 does nothing, and 0 or any other value opens the user's form type for that node
    /// and approach.
    /// </summary>
    public void SB4Click(object Sender, RoutedEventArgs e)
    {
      if (viewModel.NodeId == 0)
      {
        return;
      }

      int a_sb;
      CoreNode nod;

      a_sb = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
      nod = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

      if (a_sb > 0 && nod.GetAdjacentNodeId(a_sb) == 0)
      {
        return;
      }

      if (a_sb == 0)
      {
        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, a_sb, true, TFormView.fvUseCurrent);
        return;
      }
      else if (a_sb != 5)
      {
        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, a_sb, true, TFormView.fvUseCurrent);
      }
    }

    // Runs the two-way stop computation for the current node
    private int ComputationHCM2010TWSC(int totalLaneCount, bool bShowError = true)
    {

      int ret = 0;

      // The non-short-circuit & means that when bShowError is false, a zero lane count is not
      // rejected here and goes on to the support call.
      if ((totalLaneCount == 0) & bShowError)
      {
        SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_TWSC_NO_MOVEMENT_INFO);
        return ret;
      }
      CoreNode nod = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

      try
      {
        // If the call throws, the exception is passed to PrepareAndRaiseException and ret keeps
        // its value of 0.
        ret = HCM2010_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)nod, ref HCMInPtrTWSC, totalLaneCount);
      }
      catch (Exception ex)
      {
        CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSCNodeForm.ComputationHCM2010TWSC", TExceptionLevel.elError, "Main");
      }

      // A result of 1 is logged with the text decoded from the sbyte errorMessage buffer, and the
      // form returns to the map view.
      if ((ret == 1) & bShowError)
      {
        SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage));

        CloseBoxClick(this, null);
        return ret;
      }

      return ret;
    }

    // Gets the initialization data before running the computation
    private int InitializeDataHCM2010TWSC(CoreNode currentNode)
    {
      // Returns whatever InitializeIntersectionData returns; DataChanged passes this on as
      // totalLaneCount and skips the computation when it is 0, which is also the value after an
      // exception.
      int ret = 0;

      try
      {
        ret = HCM2010_TWSCSupport.InitializeIntersectionData((CoreIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
      }
      catch (Exception ex)
      {
        CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSCNodeForm.InitializeDataHCM2010TWSC", TExceptionLevel.elError, "Main");
      }
      return ret;
    }

    private void SetIMulti(SynNetwork a_net)
    {
      int x = 0;
      int y = 0;
      int z = 0;

      // Node is cleared so that the form reflects the multiple-node selection rather than a single
      // node.
      viewModel.Node = null;
      viewModel.MultipleNodes.Clear();

      SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
      SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

      viewModel.Project = (SynProject)a_net.project;

      SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref z, ref x, ref y);
      UpdateData();
      UpdateToolBar();
    }

    /// <summary>
    /// Every unit-dependent row is chosen by _bMetric: metric coordinates show 1 decimal place and
    /// feet show 0, and walking speed changes only its label. The result rows are read-only and
    /// shown in the SynchroDataBlueColor brush.
    /// </summary>
    private void SetHCM2010TWSCNodeRows()
    {
      _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

      SynchroGridRow newRow;
      if (_bMetric)
      {
        newRow = new DecimalSynchroGridRow()
        {
          FieldName = "XCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 1,
          RowLabel = "X East (m):",
          RowTooltip = "Editable: X Coordinate or East, meters"
        };
      }
      else
      {
        newRow = new DecimalSynchroGridRow()
        {
          FieldName = "XCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 0,
          RowLabel = "X East (ft):",
          RowTooltip = "Editable: X Coordinate or East, feet"
        };
      }
      PropertyGrid.Rows.Insert(HCM2010RowXCoordinateIndex, newRow);
      _codeCreatedRows.Add(newRow);

      if (_bMetric)
      {
        newRow = new DecimalSynchroGridRow()
        {
          FieldName = "YCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 1,
          RowLabel = "Y North (m):",
          RowTooltip = "Editable: Y Coordinate or North, meters"
        };
      }
      else
      {
        newRow = new DecimalSynchroGridRow()
        {
          FieldName = "YCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 0,
          RowLabel = "Y North (ft):",
          RowTooltip = "Editable: Y Coordinate or North, feet"
        };
      }
      PropertyGrid.Rows.Insert(HCM2010RowYCoordinateIndex, newRow);
      _codeCreatedRows.Add(newRow);

      if (_bMetric)
      {
        newRow = new DecimalSynchroGridRow()
        {
          FieldName = "ZCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 1,
          RowLabel = "Z Elevation (m):",
          RowTooltip = "Editable: Z Coordinate or elevation, meters"
        };
      }
      else
      {
        newRow = new DecimalSynchroGridRow()
        {
          FieldName = "ZCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 0,
          RowLabel = "Z Elevation (ft):",
          RowTooltip = "Editable: Z Coordinate or elevation, feet"
        };
      }
      PropertyGrid.Rows.Insert(HCM2010RowZCoordinateIndex, newRow);
      _codeCreatedRows.Add(newRow);

      newRow = new TextSynchroGridRow()
      {
        FieldName = "HCMNodeCtrlType",
        IsReadOnly = true,
        MaxLength = 4095,
        RowLabel = "HCM Control Type",
        RowTooltip = "Read-only: HCM Control Type",
        Foreground = Resources["SynchroDataBlueColor"] as Brush
      };
      PropertyGrid.Rows.Insert(HCM2010RowHCMNodeCtrlTypeIndex, newRow);
      _codeCreatedRows.Add(newRow);

      newRow = new DecimalSynchroGridRow()
      {
        FieldName = "HCMNodeDelay",
        IsReadOnly = true,
        MinValue = 0,
        MaxValue = 1000,
        DecimalPlaces = 1,
        RoundType = RoundType.Rounded,
        RowLabel = "HCM Intersection Delay (s/veh)",
        RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle",
        Foreground = Resources["SynchroDataBlueColor"] as Brush
      };
      PropertyGrid.Rows.Insert(HCM2010RowHCMNodeDelayIndex, newRow); // 9
      _codeCreatedRows.Add(newRow);

      newRow = new TextSynchroGridRow()
      {
        FieldName = "HCMNodeLOS",
        IsReadOnly = true,
        MaxLength = 4095,
        RowLabel = "HCM Intersection LOS",
        RowTooltip = "Read-only: HCM Intersection LOS",
        Foreground = Resources["SynchroDataBlueColor"] as Brush
      };
      // The LOS cell's enabled state is set on each style update by the view model's
      // DisableIfNoControlDelay.
      newRow.CellUpdateStyle += DisableIfNoControlDelay;
      PropertyGrid.Rows.Insert(HCM2010RowHCMNodeLOSIndex, newRow); // 10
      _codeCreatedRows.Add(newRow);

      newRow = new DecimalSynchroGridRow()
      {
        FieldName = "AnalysisPeriod",
        IsReadOnly = true,
        MinValue = 0,
        MaxValue = 100,
        DecimalPlaces = 2,
        RoundType = RoundType.Rounded,
        RowLabel = "Analysis Period (h)",
        RowTooltip = "Read-only: Analysis Period (h)",
        Foreground = Resources["SynchroDataBlueColor"] as Brush
      };
      PropertyGrid.Rows.Insert(HCM2010RowAnalysisPeriodIndex, newRow); // 11
      _codeCreatedRows.Add(newRow);

      if (_bMetric)
      {
        newRow = new DecimalSynchroGridRow()
        {
          FieldName = "PedWalkingSpd",
          IsReadOnly = true,
          MinValue = 1,
          MaxValue = 100,
          DecimalPlaces = 1,
          RoundType = RoundType.Rounded,
          RowLabel = "Ped Walking Speed (m/s)",
          RowTooltip = "Read-only: Ped Walking Speed (m/s)",
          Foreground = Resources["SynchroDataBlueColor"] as Brush
        };
      }
      else
      {
        newRow = new DecimalSynchroGridRow()
        {
          FieldName = "PedWalkingSpd",
          IsReadOnly = true,
          MinValue = 1,
          MaxValue = 100,
          DecimalPlaces = 1,
          RoundType = RoundType.Rounded,
          RowLabel = "Ped Walking Speed (ft/s)",
          RowTooltip = "Read-only: Ped Walking Speed (ft/s)",
          Foreground = Resources["SynchroDataBlueColor"] as Brush
        };
      }
      PropertyGrid.Rows.Insert(HCM2010RowPedWalkingSpdIndex, newRow); // 12
      _codeCreatedRows.Add(newRow);

      // The only editable row besides the coordinates. Its value is picked from the
      // YesNoComboValues resource list, with Name shown and Value stored.
      newRow = new ComboSynchroGridRow()
      {
        FieldName = "IncludeUpstreamSignalInAnalysis",
        ItemsSource = Resources["YesNoComboValues"] as ArrayList,
        DisplayMember = "Name",
        ValueMember = "Value",
        RowLabel = "Include Upstream Signal?",
        RowTooltip = "Editable: Is upstream signal to be included in analysis"
      };
      PropertyGrid.Rows.Insert(HCM2010RowIncludeUpstreamSignalInAnalysisIndex, newRow); // 13
      _codeCreatedRows.Add(newRow);
    }

    /// <summary>
    /// Events are cleared before removal so that detached rows no longer call handlers such as
    /// DisableIfNoControlDelay.
    /// </summary>
    private void RemoveHCM2010Rows()
    {
      foreach (SynchroGridRow row in _codeCreatedRows)
      {
        row.ClearEvents();
        PropertyGrid.Rows.Remove(row);
      }
      _codeCreatedRows.Clear();
    }

    protected void DisableIfNoControlDelay(object sender, SynchroGridUpdateStyleEventArgs e)
    {
      // This local hides the field and uses the view model attached to the cell's column instead.
      HCM2010TWSCNodeViewModel viewModel = e.ColumnData as HCM2010TWSCNodeViewModel;
      e.IsEnabled = viewModel.EventHandler.DisableIfNoControlDelay();
    }

    public SynchroGrid GetPropSheet()
    {
      return PropertyGrid;
    }

    protected override eChildWindow PropFormType()
    {
      return eChildWindow.cwHCM2010TWSCForm;
    }

    /// <summary>
    /// Returns the value that the most recent DataChanged run left in _computeResult.
    /// </summary>
    public int UpdateDataTWSC()
    {
      UpdateData();
      return _computeResult;
    }

    public override void UpdateData()
    {
      try
      {
        viewModel.Project = PropFormProject;

        // A network whose unit system changed since the rows were built gets the rows rebuilt with
        // new labels and decimal places.
        if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
        {
          RemoveHCM2010Rows();
          SetHCM2010TWSCNodeRows();
        }

        // An empty property name is the INotifyPropertyChanged convention for "all properties
        // changed".
        viewModel.NotifyPropertyChanged("");

        PropertyGrid.ItemsSource = viewModelItems;
        // Restyling after rebinding reapplies handlers such as the LOS enable rule to the new
        // values.
        PropertyGrid.RefreshCellStyles();

        if (PropertyGrid.IsFocused)
        {
          SetActiveCellToCurrent(false);
        }
      }
      catch (Exception ex)
      {
        CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSCNodeForm.UpdateData", TExceptionLevel.elError, "Main");
      }
    }

    /// <summary>
    /// DataChanged needs a positive NodeId and a non-null Node. If the lane count is nonzero and
    /// the computation returns 1, it stops with _computeResult set to 1. Otherwise it recalculates
    /// network values and checks integrity.
    /// </summary>
    public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      CoreNode nod = null;
      int iNum;

      _computeResult = 0;

      if (viewModel.NodeId > 0)
      {
        nod = viewModel.Node;

        if (nod != null)
        {
          iNum = InitializeDataHCM2010TWSC(nod);

          if (iNum != 0 && 1 == ComputationHCM2010TWSC(iNum))
          {
            _computeResult = 1;
            return;
          }
        }
      }

      // nod is still null when NodeId is 0 or Node is unset; the type test then fails, so the
      // recalculation is skipped.
      if (nod is CoreIntersection)
      {
        viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
        viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
        SynNodeSModel.PerformICUCalc((CoreIntersection)nod);
      }

      viewModel.UpdateControllerValues();

      // Runs even when no node is selected, checking the whole active network.
      SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
    }

    public void SetLocalI(int i)
    {
      viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
    }

    /// <summary>
    /// A positive approach_id only refreshes the selected cell and hides the form. Otherwise the
    /// project and node are loaded and the grid is refreshed. The returned string is always empty.
    /// </summary>
    public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
    {
      string ret = string.Empty;
      int iNum = 0, I = 0, D = 0;

      SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

      if (approach_id > 0)
      {
        PropertyGrid.SelectedCell.RefreshValue();
        Hide();
      }
      else
      {
        viewModel.Project = project;
        viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
        SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref iNum, ref I, ref D);
        UpdateData();
        UpdateToolBar();
      }

      return ret;
    }

    protected override void Loaded()
    {
    }
  }
}
