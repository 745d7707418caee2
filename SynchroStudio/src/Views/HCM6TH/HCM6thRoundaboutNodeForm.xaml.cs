/*
 * Shows and edits one roundabout node in a SynchroGrid bound to a single-item view model.
 * FormCreate builds the view model, hooks its PropertyChanged to DataChanged and inserts the
 * coordinate, radius and speed rows, whose units depend on the network's metric flag. FormPrepare
 * and SetNodeApproachProject then take the node from the main frame's current selection and call
 * UpdateData to rebind the grid. UpdateData rebuilds the inserted rows when the active network's
 * metric flag differs from the one they were built with. Each edit recalculates intersection
 * results and runs an integrity check on the network.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Helpers;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
  /// <summary>
  ///   Interaction logic for HCM6thRoundaboutNodeForm.xaml
  /// </summary>
  public partial class HCM6thRoundaboutNodeForm : PropertyForm
  {
    public HCM6thRoundaboutNodeForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Metric flag the code-created rows were last built with; UpdateData compares it to the active
    /// network to decide whether the rows must be rebuilt.
    /// </summary>
    private bool _bMetric;

    /// <summary>
    /// Holds only the one view model and serves as the grid's ItemsSource, so the grid binds to
    /// that view model as its single item.
    /// </summary>
    protected ObservableCollection<HCM6thRoundaboutNodeViewModel> viewModelItems;
    protected HCM6thRoundaboutNodeViewModel viewModel;

    public HCM6th_Roundabout HCM6thRoundabout => viewModel.HCM6thRoundabout;

    public override SynProject PropFormProject
    {
      get => viewModel.Project;
      set => viewModel.Project = value;
    }

    public override int PropFormApproachId
    {
      // A node form has no approach, so the getter returns 0 and the setter ignores any value.
      get => 0;
      set { }
    }

    public override int PropFormNodeId
    {
      get => viewModel.NodeId;
      // The id is resolved through PropFormProject's active network, so the project must be
      // assigned before the node id.
      set => viewModel.Node = PropFormProject.ActiveNetwork.NetNode(value);
    }

    /// <summary>
    /// Insert positions for the code-created rows. The rows are inserted in ascending index order,
    /// so each index already counts the rows inserted before it; Y at 3 lands directly after X at
    /// 2.
    /// </summary>
    public const int HCM6thRowXCoordinateIndex = 2;
    public const int HCM6thRowYCoordinateIndex = 3;
    public const int HCM6thRowZCoordinateIndex = 4;
    public const int HCM6thRowInRadiusIndex = 11;
    public const int HCM6thRowOutRadiusIndex = 12;
    public const int HCM6thRowSpeedIndex = 14;

    /// <summary>
    /// Records every row added in code so RemoveHCM6thRoundaboutNodeRows removes exactly those rows
    /// and leaves the rest of the grid's rows in place.
    /// </summary>
    private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

    #region BASE_FORMS

    public void FormCreate(object Sender, EventArgs e)
    {
      base.FormCreate(Sender, e);
      viewModelItems = new ObservableCollection<HCM6thRoundaboutNodeViewModel>();

      viewModel =
        new HCM6thRoundaboutNodeViewModel();
      // The project is assigned before CreateHCM6thRoundaboutStruct runs, and the view model goes
      // into the collection the grid later binds to.
      viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
      viewModel.CreateHCM6thRoundaboutStruct();
      viewModelItems.Add(viewModel);

      viewModel.MultipleNodes.Clear();
      // Every property change on the view model runs DataChanged, which recalculates the node and
      // checks the network.
      viewModel.PropertyChanged += DataChanged;
      //Set grid as desired.
      SetupGrid(PropertyGrid, false);
      // Rows are inserted only after SetupGrid has prepared the grid, and the metric flag is
      // captured at that point.
      SetHCM6thRoundaboutNodeRows();
      //Stack panel visibility set as needed.
      Panel1.Visibility = Visibility.Hidden;
      //Current Node reset.
      viewModel.Node = null;
    }


    /// <summary>
    /// Selects the node from the main frame's current id and copies the main frame's node list into
    /// MultipleNodes. A non-empty list switches to multi-node mode; otherwise the current node and
    /// approach are loaded through SetNodeApproachProject.
    /// </summary>
    protected override void FormPrepare()
    {
      //Per Selected Item set forms up.
      viewModel.Node =
        viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
      //Clear this handled from property.
      viewModel.MultipleNodes.Clear();
      SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
      SynMainFrmModel.frmSynchroMain.DoClearCoords();
      if (viewModel.MultipleNodes.Count > 0)
      {
        SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
      }
      else
      {
        SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(),
          (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
      }


      // The form type is reported to the main frame only when this form is not hosted inside
      // HCM6thRoundaboutForm.
      if (!(OwnerForm is HCM6thRoundaboutForm))
      {
        SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
      }
    }


    public void SB4Click(object Sender, RoutedEventArgs e)
    {
      int l_iApp;
      CoreNode l_iCoreNode;
      if (viewModel.Node == null)
      {
        return;
      }

      // The approach number is the third character of the sender's Name; a sender named "SB3"
      // gives 3.
      l_iApp = GrapHelpUnitUnit.dVal(((FrameworkElement) Sender).Name[2].ToString());
      l_iCoreNode = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

      // An approach button with no adjacent node on that approach does nothing.
      if (l_iApp > 0 && l_iCoreNode.GetAdjacentNodeId(l_iApp) == 0)
      {
        return;
      }

      // 0 opens the user's form type for the node itself; approaches 1 to 4 and above 5 open it
      // for that approach; approach 5 opens nothing.
      if (l_iApp == 0)
      {
        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
          viewModel.NodeId, l_iApp, true, TFormView.fvUseCurrent);
      }
      else
      {
        if (l_iApp != 5)
        {
          SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(),
            viewModel.NodeId, l_iApp, true, TFormView.fvUseCurrent);
        }
      }
    }

    public void CloseBoxClick(object Sender, RoutedEventArgs e)
    {
      // Closing the form returns the main frame to the map view.
      SynMainFrmModel.frmSynchroMain.OpenMapView();
    }

    private void PropEnter(object Sender, KeyboardFocusChangedEventArgs e)
    {
    }

    #endregion

    #region TYPE_SPECIFIC_FORMS

    /// <summary>
    /// Builds six decimal rows whose labels, decimals and ranges follow the units. In metric mode
    /// the radii accept 20 to 900 m with one decimal and speed 10 to 90 km/h; in imperial mode the
    /// radii accept 6 to 300 ft as whole numbers and speed 5 to 50 mph.
    /// </summary>
    private void SetHCM6thRoundaboutNodeRows()
    {
      // Stored so UpdateData can tell when a project with different units is loaded.
      _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

      SynchroGridRow l_sgrRow;
      // Coordinates share the same range in both unit systems and differ only in label, tooltip
      // and decimals: one decimal for meters, none for feet.
      if (_bMetric)
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "XCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 1,
          RowLabel = "X East" + " (m):",
          RowTooltip = "Editable: X Coordinate or East, meters"
        };
      }
      else
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "XCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 0,
          RowLabel = "X East" + " (ft):",
          RowTooltip = "Editable: X Coordinate or East, feet"
        };
      }

      PropertyGrid.Rows.Insert(HCM6thRowXCoordinateIndex, l_sgrRow);
      _codeCreatedRows.Add(l_sgrRow);

      if (_bMetric)
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "YCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 1,
          RowLabel = "Y North" + " (m):",
          RowTooltip = "Editable: Y Coordinate or North, meters"
        };
      }
      else
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "YCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 0,
          RowLabel = "Y North" + " (ft):",
          RowTooltip = "Editable: Y Coordinate or North, feet"
        };
      }

      PropertyGrid.Rows.Insert(HCM6thRowYCoordinateIndex, l_sgrRow);
      _codeCreatedRows.Add(l_sgrRow);

      if (_bMetric)
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "ZCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 1,
          RowLabel = "Z Elevation" + " (m):",
          RowTooltip = "Editable: Z Coordinate or elevation, meters"
        };
      }
      else
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "ZCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE, DecimalPlaces = 0,
          RowLabel = "Z Elevation" + " (ft):",
          RowTooltip = "Editable: Z Coordinate or elevation, feet"
        };
      }

      PropertyGrid.Rows.Insert(HCM6thRowZCoordinateIndex, l_sgrRow);
      _codeCreatedRows.Add(l_sgrRow);

      // Both radius rows use the same unit-dependent bounds.
      if (_bMetric)
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "InRadius", MinValue = 20, MaxValue = 900,
          DecimalPlaces = 1, RowLabel = "Inside Radius" + " (m):",
          RowTooltip = "Editable: Inside Radius of roundabout, meters"
        };
      }
      else
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "InRadius", MinValue = 6, MaxValue = 300,
          DecimalPlaces = 0, RowLabel = "Inside Radius" + " (ft):",
          RowTooltip = "Editable: Inside Radius of roundabout, feet"
        };
      }

      PropertyGrid.Rows.Insert(HCM6thRowInRadiusIndex, l_sgrRow);
      _codeCreatedRows.Add(l_sgrRow);

      if (_bMetric)
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "OutRadius", MinValue = 20, MaxValue = 900,
          DecimalPlaces = 1, RowLabel = "Outside Radius" + " (m):",
          RowTooltip = "Editable: Outside Radius of roundabout, meters"
        };
      }
      else
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "OutRadius", MinValue = 6, MaxValue = 300,
          DecimalPlaces = 0, RowLabel = "Outside Radius" + " (ft):",
          RowTooltip = "Editable: Outside Radius of roundabout, feet"
        };
      }

      PropertyGrid.Rows.Insert(HCM6thRowOutRadiusIndex, l_sgrRow);
      _codeCreatedRows.Add(l_sgrRow);


      // Speed is a whole number in either unit system.
      if (_bMetric)
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "Speed", MinValue = 10, MaxValue = 90,
          DecimalPlaces = 0, RowLabel = "Circle Speed (km/h):", RowTooltip = "Editable: Traffic Speed in Circle (km/h)"
        };
      }
      else
      {
        l_sgrRow = new DecimalSynchroGridRow
        {
          FieldName = "Speed", MinValue = 5, MaxValue = 50,
          DecimalPlaces = 0, RowLabel = "Circle Speed (mph):", RowTooltip = "Editable: Traffic Speed in Circle (mph)"
        };
      }

      PropertyGrid.Rows.Insert(HCM6thRowSpeedIndex, l_sgrRow);
      _codeCreatedRows.Add(l_sgrRow);
    }

    private void RemoveHCM6thRoundaboutNodeRows()
    {
      // Events are cleared before removal so a detached row no longer raises handlers.
      foreach (var it in _codeCreatedRows)
      {
        it.ClearEvents();
        PropertyGrid.Rows.Remove(it);
      }

      // The list is emptied so the next build starts fresh and rows are never removed twice.
      _codeCreatedRows.Clear();
    }


    /// <summary>
    /// Multi-node mode: the single node is cleared, so the grid shows no individual node, and
    /// MultipleNodes is refilled from the main frame's list before the grid and toolbar are
    /// refreshed.
    /// </summary>
    private void SetIMulti(SynNetwork a_net)
    {
      int l_iApp = 0, l_iX = 0, l_iY = 0;

      viewModel.Node = null;
      viewModel.MultipleNodes.Clear();
      SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
      SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

      viewModel.Project = (SynProject)a_net.project;
      SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref l_iY, ref l_iApp, ref l_iX);
      UpdateData();
      UpdateToolBar();
    }

    //Set current local i.
    public void SetLocalI(int i)
    {
      viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
    }

    /// <summary>
    /// Always returns an empty string. Does nothing when hosted inside HCM6thRoundaboutForm. A
    /// positive approach id refreshes the selected cell and hides this node-only form. Otherwise
    /// the project is set before the node, because the node is looked up in that project's active
    /// network.
    /// </summary>
    public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
    {
      var l_strRetVal = String.Empty;
      int l_iApp = 0, l_iX = 0, l_iY = 0;
      if (OwnerForm is HCM6thRoundaboutForm)
      {
        return l_strRetVal;
      }

      SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
      if (approach_id > 0)
      {
        PropertyGrid.SelectedCell.RefreshValue();
        this.Hide();
        return l_strRetVal;
      }
      viewModel.Project = project;
      viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
      SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref l_iY, ref l_iApp, ref l_iX);
      UpdateData();
      UpdateToolBar();
      return l_strRetVal;
    }

    /// <summary>
    /// Any exception is only logged, so a failed refresh leaves the form open with whatever it
    /// showed before.
    /// </summary>
    public override void UpdateData()
    {
      try
      {
        viewModel.Project = PropFormProject;

        //When switching between projects with matching node ids check if the project is in metric, and if its not, update the grid accordingly
        if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric)
        {
          RemoveHCM6thRoundaboutNodeRows();
          SetHCM6thRoundaboutNodeRows();
        }

        viewModel.NotifyPropertyChanged("");
        // Reassigning the source rebinds the grid to the view model, which may now point at a
        // different node or project.
        PropertyGrid.ItemsSource = viewModelItems;
        PropertyGrid.RefreshCellStyles();
        // The active cell is moved only while the grid has focus.
        if (PropertyGrid.IsFocused)
        {
          SetActiveCellToCurrent(false);
        }
      }
      catch (Exception l_exp)
      {
        CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, l_exp.Message,
          "HCM6thRoundaboutNodeForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
      }
    }

    /// <summary>
    /// Recalculation runs only when a node is selected and that node is an intersection: natural
    /// cycles, network MOEs and ICU, plus HCM output for unsignalized nodes. The integrity check on
    /// the active network runs on every change, even with no node selected.
    /// </summary>
    public override void DataChanged(object sender, PropertyChangedEventArgs e)
    {
      if (viewModel.NodeId > 0)
      {
        var l_coreNode = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
        if (l_coreNode is CoreIntersection)
        {
          viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
          viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
          SynNodeSModel.PerformICUCalc((CoreIntersection) l_coreNode);

          if (l_coreNode is CoreUnsig)
          {
            // Update HCM Output as well
            SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig) l_coreNode);
          }
        }
      }

      SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
    }

    public SynchroGrid GetPropSheet()
    {
      return PropertyGrid;
    }

    protected override eChildWindow PropFormType()
    {
      return eChildWindow.cwHCM6thRoundaboutNodeForm;
    }


    protected override void Loaded()
    {
    }


    /// <summary>
    /// Only a value whose text is exactly "Error" is rejected; any other value, including null,
    /// leaves IsValueValid as it was.
    /// </summary>
    private void ICUValueValid(object sender, SynchroGridValueValidEventArgs e)
    {
      //There may be an issue here were if forms are open and show string like "Error!" past values like 1.43 then in ByNode setup
      //That will be acknowledged as correct.  Checking for this constant.
      if (e.Value != null && e.Value.ToString() == "Error")
      {
        e.IsValueValid = false;
      }
    }

    #endregion
  }
}
