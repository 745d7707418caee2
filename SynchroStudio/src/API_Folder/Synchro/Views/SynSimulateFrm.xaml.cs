/*
 * Builds and maintains a property grid of simulation settings, adding rows in code that depend on
 * the unit system, on top of rows already in the grid. FormCreate sets up the view model and
 * project, lays out the grid, then inserts the simulation rows. UpdateData rebuilds those rows
 * when the active network's metric setting no longer matches the one they were built for, then
 * rebinds and refreshes the grid for the current node. Each inserted row is recorded so it can
 * later be removed, and each gets a style handler that decides, per column, whether its cell is
 * editable. Data changes rerun an integrity check on the active network.
 */
using DevExpress.Map.Service.DataLoading;
using SynchroStudio.Common.UI.Controls;
using System.Windows.Controls;
using SynchroStudio.Common.SupportClasses;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Synchro.Views;

/// <summary>
/// Interaction logic for SynSimulateFrm.xaml
/// </summary>
public partial class SynSimulateFrm : PropertyForm
{
    #region Fields
    /// <summary>
    /// Metric setting of the active network at the time the simulation rows were last built;
    /// UpdateData compares it with the network to decide whether the rows must be rebuilt.
    /// </summary>
    internal bool bMetric;
    /// <summary>
    /// Rows inserted by SetSimulationRows, kept so RemoveSimulationRows can take out exactly these
    /// and leave the grid's other rows in place.
    /// </summary>
    private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
    #endregion
    public SynSimulateFrm()
    {
        InitializeComponent();
    }

    #region Events

    public void FormCreate(object Sender, EventArgs e)
    {
        new TRowInfo();

        // The base form setup runs before the view model and project are assigned here.
        base.FormCreate (Sender, e)  ; 

        // The view model is given this form and DataChanged as its change callback, which ties
        // changes reported through the view model to the integrity check.
        PropertyFormViewModel = new SynchroGridPropViewModel<SimulationViewModel, PropFormGroupViewModel>(this, this.DataChanged);
        PropFormProject = (SynchroStudioCore.Synchro.SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
        PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwSimulate;
        // The simulation rows are inserted only after SetupGrid; an exception from either step is
        // reported through PrepareAndRaiseException at error level instead of propagating.
        try
        {
            SetupGrid(PropertyGrid, true);

            SetSimulationRows();
        }
        catch (Exception ex)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynSimulateFrm.FormCreate", TExceptionLevel.elError, "Main");
        }
        // Runs whether or not setup failed, so the form always starts on node id 0.
        PropFormNodeId = 0;
    }

    public void SB4Click(object Sender, RoutedEventArgs e)
    {
        // The cast throws if the sender is not a WPF Control.
        var button = (Control)Sender;
        int New_Node = 0;

        // Uses the third character of the control's name: a control named SB4 gives the string "4"
        // to dVal. A name shorter than three characters throws.
        New_Node = GrapHelpUnitUnit.dVal(button.Name[2].ToString());
        GotoD(New_Node);
        return;
    }

    public void CloseBoxClick(object Sender, RoutedEventArgs e)
    {
        // Closing this form hands over to the main window's OpenMapView.
        SynMainFrmModel.frmSynchroMain.OpenMapView();
        return;
    }

    #endregion

    protected override eChildWindow PropFormType()
    {
        return eChildWindow.cwSimulate;
    }

    public override void DataChanged(object sender, PropertyChangedEventArgs e)
    {
        // Sender and arguments are ignored, so UpdateData can call this with null; any change
        // reruns the TIA integrity check on the whole active network.
        SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
    }

    public override void UpdateData()
    {
        try
        {
            // Row types, bounds and labels depend on units. If the network's metric setting
            // changed since the rows were built, the old rows are removed and a fresh set is
            // inserted; SetSimulationRows also updates bMetric.
            if (bMetric != PropFormProject.ActiveNetwork.mIsMetric)
            {
                RemoveSimulationRows();
                SetSimulationRows();
            }

            // PropFormNodeId selects the node whose data fills the columns; FormCreate leaves it
            // at 0.
            CoreNode CurrentNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            PropertyFormViewModel.SetupColumns(CurrentNode);

            DataChanged(this, null);
            // Item and group sources are reassigned after SetupColumns and the integrity check,
            // then the view model, the cell styles and the active cell are refreshed in that
            // order.
            PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();
            SetActiveCellToCurrent(false);
        }
        catch (Exception ex)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynSimulateFrm.UpdateData", TExceptionLevel.elError, "Main");
        }
    }

    /// <summary>
    /// Inserts one row per simulation field in either a metric or an imperial form. Most metric
    /// rows use one decimal place, while imperial rows set zero or no decimal places. Inserts run
    /// in ascending index order (3, 5, 7, 9, 10, 11, 14, 15, 16, 17, 18), so a later insert never
    /// shifts a row already placed. The positions between them hold rows already in the grid, which
    /// must have enough rows for each index to be valid.
    /// </summary>
    private void SetSimulationRows()
    {
        // Recorded first so UpdateData can tell later whether the unit system has changed.
        bMetric = PropFormProject.ActiveNetwork.mIsMetric;

        SynchroGridRow SimGridRow;

        // Storage Length
        if (bMetric)
        {
            SimGridRow = new DecimalSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.StorageLength),
                MinValue = 0,
                MaxValue = 3000,
                DecimalPlaces = 1,
                RowLabel = "Storage Length (m)",
                RowTooltip = "Editable: Storage length for turning bay, in meters"
            };
        }
        else
        {
            SimGridRow = new NumberSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.StorageLength),
                MinValue = 0,
                MaxValue = 1000,
                RowLabel = "Storage Length (ft)",
                RowTooltip = "Editable: Storage length for turning bay, in feet"
            };
        }
        // Each row gets a CellUpdateStyle handler that sets, per column, whether the cell is
        // enabled; the storage row uses the storage-direction check.
        SimGridRow.CellUpdateStyle += DisableIfStorageNotLeftOrRight;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowStorageIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);

        // Taper
        if (bMetric)
        {
            SimGridRow = new DecimalSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Taper),
                MinValue = 0,
                MaxValue = 1000,
                DecimalPlaces = 1,
                RowLabel = "Taper Length (m)",
                RowTooltip = "Editable: Taper Length for entry to storage (m)"
            };
        }
        else
        {
            SimGridRow = new NumberSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Taper),
                MinValue = 0,
                MaxValue = 300,
                RowLabel = "Taper Length (ft)",
                RowTooltip = "Editable: Taper Length for entry to storage (ft)"
            };
        }
        // The taper row's enabled state comes from DisableIfZeroStorageLength below.
        SimGridRow.CellUpdateStyle += DisableIfZeroStorageLength;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowTaperIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);
        
        // Lane width
        if (bMetric)
        {
            SimGridRow = new DecimalSynchroGridRow()
            {
                FieldName = nameof(SimulationViewModel.LaneWidth),
                MinValue = 24,
                MaxValue = 48,
                DecimalPlaces = 1,
                RowLabel = "Lane Width (m)",
                RowTooltip = "Editable: Average lane width (2.4 m to 4.8 m)"      // Synchro allows any positive value, but new requirements allow only 2.4 to 4.8 meters
            };
        }
        else
        {
            SimGridRow = new NumberSynchroGridRow()
            {
                FieldName = nameof(SimulationViewModel.LaneWidth),
                MinValue = 8,
                MaxValue = 16,
                RowLabel = "Lane Width (ft)",
                RowTooltip = "Editable: Average lane width (8 ft to 16 ft)"      // Synchro allows any positive value, but new requirements allow only 8 to 16 feet
            };
        }
        // Lane width cells are enabled according to the lane-group check.
        SimGridRow.CellUpdateStyle += DisableIfLaneGroupIsNull;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowWidthIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);
        
        // Median
        if (bMetric)
        {
            // Median is an OverridableSynchroGridRow in both unit systems, drawn with the
            // SynchroDataBlueColor brush from the form's resources (null if that resource is not a
            // Brush). The metric form keeps one decimal place, the imperial form none.
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Median),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 0,
                MaxValue = 900,
                DecimalPlaces = 1,
                RowLabel = "Median Width (m)",
                RowTooltip = "Editable: Width of median (left lanes are in median) (0.0 to 91.4 m)"
            };
        }
        else 
        {
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Median),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 0,
                MaxValue = 300,
                DecimalPlaces = 0,
                RowLabel = "Median Width (ft)",
                RowTooltip = "Editable: Width of median (left lanes are in median) (0 to 300 ft)"
            };
        }
        // Median, link offset, crosswalk and the four lane-change distance rows all share
        // DisableIfNotPrimeDirection.
        SimGridRow.CellUpdateStyle += DisableIfNotPrimeDirection;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowMedianIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);
        
        // CLOffset
        if (bMetric)
        {
            SimGridRow = new DecimalSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.CLOffset),
                MinValue = -300,
                MaxValue = 300,
                DecimalPlaces = 1,
                RowLabel = "Link Offset (m)",
                RowTooltip = "Editable: Link Offset to right of center line (-30.0 to 30.0 m)"
            };
        }
        else
        {
            SimGridRow = new NumberSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.CLOffset),
                MinValue = -100,
                MaxValue = 100,
                RowLabel = "Link Offset (ft)",
                RowTooltip = "Editable: Link Offset to right of center line (-100 to 100 ft)"
            };
        }
        SimGridRow.CellUpdateStyle += DisableIfNotPrimeDirection;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowCLOffsetIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);
        
        // Crosswalk
        if (bMetric)
        {
            SimGridRow = new DecimalSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.CrossWalk),
                MinValue = 0,
                MaxValue = 300,
                DecimalPlaces = 1,
                RowLabel = "Crosswalk Width (m)",
                RowTooltip = "Editable: Width of crosswalk and stop bar pullback, also the curb radius (0.0 to 30.0 m)"
            };
        }
        else
        {
            SimGridRow = new NumberSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.CrossWalk),
                MinValue = 0,
                MaxValue = 100,
                RowLabel = "Crosswalk Width (ft)",
                RowTooltip = "Editable: Width of crosswalk and stop bar pullback, also the curb radius (0 to 100 ft)"
            };
        }
        SimGridRow.CellUpdateStyle += DisableIfNotPrimeDirection;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowCrossWalkIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);
        

        // TurnSpeed
        if (bMetric)
        {
            // Turning speed is the one row that uses DecimalSynchroGridRow in both systems, with
            // no decimal places: 4 to 100 km/h or 3 to 80 mph.
            SimGridRow = new DecimalSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.TurnSpeed),
                MinValue = 4,
                MaxValue = 100,
                DecimalPlaces = 0,
                RowLabel = "Turning Speed (km/h)",
                RowTooltip = "Editable: Turning Speed for SimTraffic."
            };
        }
        else
        {
            SimGridRow = new DecimalSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.TurnSpeed),
                MinValue = 3,
                MaxValue = 80,
                DecimalPlaces = 0,
                RowLabel = "Turning Speed (mph)",
                RowTooltip = "Editable: Turning Speed for SimTraffic."
            };
        }
        // Its enabled state comes from DisableIfThruDirection instead of the prime-direction
        // check.
        SimGridRow.CellUpdateStyle += DisableIfThruDirection;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowTurnSpeedIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);

        // Mand
        if (bMetric)
        {
            // Each of the four lane-change distance rows has metric bounds three times its
            // imperial bounds, e.g. Mand 60 to 6000 against 20 to 2000, and Posit2 240 to 30000
            // against 80 to 10000.
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Mand),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 60,
                MaxValue = 6000,
                DecimalPlaces = 1,
                RowLabel = "Mandatory Distance (m)",
                RowTooltip = "Editable: Distance ahead vehicle is forced to make lane change."
            };
        }
        else
        {
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Mand),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 20,
                MaxValue = 2000,
                DecimalPlaces = 0,
                RowLabel = "Mandatory Distance (ft)",
                RowTooltip = "Editable: Distance ahead vehicle is forced to make lane change."
            };
        }
        SimGridRow.CellUpdateStyle += DisableIfNotPrimeDirection;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowMandIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);

        // Posit
        if (bMetric)
        {
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Posit),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 120,
                MaxValue = 30000,
                DecimalPlaces = 1,
                RowLabel = "Positioning Distance (m)",
                RowTooltip = "Editable: Distance ahead vehicle starts to attempt lane change."
            };
        }
        else
        {
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Posit),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 40,
                MaxValue = 10000,
                DecimalPlaces = 0,
                RowLabel = "Positioning Distance (ft)",
                RowTooltip = "Editable: Distance ahead vehicle starts to attempt lane change."
            };
        }
        SimGridRow.CellUpdateStyle += DisableIfNotPrimeDirection;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowPositIndex, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);
        

        // Mand2
        if (bMetric)
        {
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Mand2),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 120,
                MaxValue = 12000,
                DecimalPlaces = 1,
                RowLabel = "Mandatory Distance 2 (m)",
                RowTooltip = "Editable: Additional mandatory distance to make 2 lane changes."
            };
        }
        else
        {
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Mand2),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 40,
                MaxValue = 4000,
                DecimalPlaces = 0,
                RowLabel = "Mandatory Distance 2 (ft)",
                RowTooltip = "Editable: Additional mandatory distance to make 2 lane changes."
            };
        }
        SimGridRow.CellUpdateStyle += DisableIfNotPrimeDirection;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowMand2Index, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);

        // Posit2
        if (bMetric)
        {
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Posit2),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 240,
                MaxValue = 30000,
                DecimalPlaces = 1,
                RowLabel = "Positioning Distance 2 (m)",
                RowTooltip = "Editable: Additional positioning distance to make 2 lane changes."
            };
        }
        else
        {
            SimGridRow = new OverridableSynchroGridRow
            {
                FieldName = nameof(SimulationViewModel.Posit2),
                Foreground = Resources["SynchroDataBlueColor"] as Brush,
                MinValue = 80,
                MaxValue = 10000,
                DecimalPlaces = 0,
                RowLabel = "Positioning Distance 2 (ft)",
                RowTooltip = "Editable: Additional positioning distance to make 2 lane changes."
            };
        }
        SimGridRow.CellUpdateStyle += DisableIfNotPrimeDirection;
        PropertyGrid.Rows.Insert(SynSimulateFrmUnit.RowPosit2Index, SimGridRow);
        _codeCreatedRows.Add(SimGridRow);
    }

    /// <summary>
    /// Undoes SetSimulationRows: each recorded row has ClearEvents called and is removed from the
    /// grid. The list is then emptied so the next SetSimulationRows starts a fresh record, and rows
    /// not in the list are left alone.
    /// </summary>
    private void RemoveSimulationRows()
    {
        // Remove rows previously created by the code, then the list of code-added rows
        foreach(SynchroGridRow aRow in _codeCreatedRows)
        {
            aRow.ClearEvents();
            PropertyGrid.Rows.Remove(aRow);
        }
        _codeCreatedRows.Clear();
    }

    private void DisableIfZeroStorageLength(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        // Requires the column data to be a SimulationViewModel; the decision comes from that view
        // model's EventHandler, and its result becomes IsEnabled.
        var viewModel = e.ColumnData as SimulationViewModel;
        e.IsEnabled = viewModel.EventHandler.DisableIfZeroStorageLength();
    }

    /// <summary>
    /// Same pattern as DisableIfZeroStorageLength, but the result comes from the lane-group check
    /// on the view model's EventHandler.
    /// </summary>
    protected void DisableIfLGroupIsNullOrNotBand(object sender, SynchroGridUpdateStyleEventArgs e)
    {       
        var viewModel = e.ColumnData as SimulationViewModel;
        e.IsEnabled = viewModel.EventHandler.DisableIfLGroupIsNullOrNotBand();
    }
}

#region Unit
/// <summary>
/// Positions are absolute grid indexes at the moment of each insert. They must stay in the same
/// ascending order as the inserts and leave room between them for the grid's own rows.
/// </summary>
public class SynSimulateFrmUnit
{
    public const int RowStorageIndex = 3;
    public const int RowTaperIndex = 5;
    public const int RowWidthIndex = 7;
    public const int RowMedianIndex = 9;
    public const int RowCLOffsetIndex = 10;
    public const int RowCrossWalkIndex = 11;
    public const int RowHeadwayFactIndex = 13;
    public const int RowTurnSpeedIndex = 14;
    public const int RowMandIndex = 15;
    public const int RowPositIndex = 16;
    public const int RowMand2Index = 17;
    public const int RowPosit2Index = 18;
}
#endregion
