/*
 * Builds a property grid of HCM 6th edition pedestrian crosswalk data for one signalized node,
 * with one column per approach that exists at that node, and hosts a child node form beside it.
 * FormCreate must run first: it creates the grid view model, fills the control-type combo values,
 * inserts the unit-dependent rows and creates the child form that later methods use without a null
 * check. SetNodeApproachProject then fills the columns for a node and points each column's view
 * model at the child form's HCM6thPed object. Grid edits reach DataChanged, which writes the
 * edited approach's crosswalk parameters inside a network transaction and then recalculates.
 * UpdateData rebuilds the code-created rows when the network's unit system changes, refreshes the
 * grid, and forwards to the child form when it is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Properties;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.Views.HCM6TH;

/// <summary>
/// Interaction logic for HCM6thPedForm.xaml
/// </summary>
public partial class HCM6thPedForm
{
    #region Constructors and Destructors

    public HCM6thPedForm()
    {
        InitializeComponent();
    }

    #endregion

    #region Fields

    /// <summary>
    /// Positions at which SetHCM6thPedRows inserts its rows into PropertyGrid.Rows. The inserts run
    /// in ascending index order, so each index counts the rows already in the grid, including those
    /// inserted just before it. Changing one index shifts every row that follows it.
    /// </summary>
    public const int HCM6thRowCrosswalkLengthIndex = 0;
    public const int HCM6thRowCrosswalkWidthIndex = 1;
    public const int HCM6thRowRightCornerSizeAIndex = 7;
    public const int HCM6thRowRightCornerSizeBIndex = 8;
    public const int HCM6thRowRightCornerRIndex = 9;
    public const int HCM6thRowRightCornerAreaIndex = 10;
    public const int HCM6thRowVeh85thPercentileSpeedIndex = 17;
    public const int HCM6thRowRightCornerAreaPerPedIndex = 18;
    public const int HCM6thRowCrosswalkCirculationAreaIndex = 20;

    /// <summary>
    /// Unit system in effect when the rows were last built. UpdateData compares it with the
    /// network's current flag to decide whether the rows must be rebuilt with new limits and
    /// labels.
    /// </summary>
    internal bool mIsMetric;

    #endregion

    #region Properties

    /// <summary>
    /// Created in FormCreate. FormKeyDown, SaveData, SetNodeApproachProject, DataChanged and
    /// UpdateData all dereference it, so none of them may run before FormCreate.
    /// </summary>
    public HCM6thPedNodeForm mHCM6thPedNodeForm;

    #endregion

    #region event handler

    /// <summary>
    /// Closing this form switches the main window back to the map view.
    /// </summary>
    public void CloseBoxClick(object Sender, RoutedEventArgs e)
    {
        SynMainFrmModel.frmSynchroMain.OpenMapView();
    }

    /// <summary>
    /// Selects the whole text of the clicked box, so typing replaces the old value instead of
    /// inserting into it.
    /// </summary>
    public void EditsMouseDown(object Sender, MouseButtonEventArgs e)
    {
        ((TextBox)Sender).SelectionStart = 0;
        ((TextBox)Sender).SelectionLength = ((TextBox)Sender).Text.Length;
    }

    /// <summary>
    /// The base setup runs first, then the grid view model is created with DataChanged as its
    /// change callback. The node and approach ids start at 0, which makes SaveData do nothing until
    /// a node id is assigned.
    /// </summary>
    public void FormCreate(object Sender, EventArgs e)
    {
        base.FormCreate(Sender, e);

        PropertyFormViewModel =
            new SynchroGridPropViewModel<HCM6thPedViewModel, PropFormGroupViewModel>(this, DataChanged);

        PropFormProject = (SynchroStudioCore.Synchro.SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
        PropFormNodeId = 0;
        PropFormApproachId = 0;

        // Each combo item's Value (0 to 4) is the stored control-type code, and its display name
        // is read from HCM_PED_CONTROL_STRINGS. Items are appended to the shared resource list, so
        // running this again would add a second copy of each item.
        var valuesControlType = Resources["ControlTypeComboValues"] as ArrayList;

        valuesControlType.Add(new ComboBoxStringItem
        {
            Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[
                HCM_CommonConstantsBase.HCM_PED_NONE_CONTROL],
            Value = 0
        });

        valuesControlType.Add(new ComboBoxStringItem
        {
            Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_ACTUATED],
            Value = 1
        });

        valuesControlType.Add(new ComboBoxStringItem
        {
            Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_PRETIMED],
            Value = 2
        });

        valuesControlType.Add(new ComboBoxStringItem
        {
            Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[
                HCM_CommonConstantsBase.HCM_PED_ACTUATED_REST_IN_WALK],
            Value = 3
        });

        valuesControlType.Add(new ComboBoxStringItem
        {
            Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[
                HCM_CommonConstantsBase.HCM_PED_NO_SIGNAL_HEAD],
            Value = 4
        });

        // The code-created rows are inserted only after the grid has been set up.
        SetupGrid(PropertyGrid, false);

        SetHCM6thPedRows();

        // The child node form is placed in ChildFormContainer, aligned left and made visible. Its
        // visibility later decides whether SaveData, UpdateData and F9 involve it.
        mHCM6thPedNodeForm = new HCM6thPedNodeForm();
        mHCM6thPedNodeForm.SetOwnerForm(this, ChildFormContainer);
        mHCM6thPedNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
        mHCM6thPedNodeForm.Focus();
        mHCM6thPedNodeForm.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Clears both mode tabs, so neither appears selected while the pedestrian form is shown.
    /// </summary>
    public void FormShow(object Sender, DependencyPropertyChangedEventArgs e)
    {
        VehicleModeTab.IsChecked = false;
        BicycleModeTab.IsChecked = false;
    }

    /// <summary>
    /// Opens the vehicle or bicycle form, depending on which tab raised the event. A sender that is
    /// neither tab is ignored.
    /// </summary>
    public void HCM6thModeTabControlChange(object sender, RoutedEventArgs e)
    {
        if (sender == VehicleModeTab)
        {
            SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thVehicleForm);
        }
        else if (sender == BicycleModeTab)
        {
            SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thBicycleForm);
        }
    }

    /// <summary>
    /// Entering the grid saves any pending edits first.
    /// </summary>
    public void PropEnterGrid(object Sender)
    {
        SaveData();
    }

    /// <summary>
    /// Takes the third character of the button's name, so for a button named SB4 the text "4" goes
    /// through dVal to GotoD. Only that one character is read, so a name with a two-digit suffix
    /// would pass just its first digit.
    /// </summary>
    public void SB4Click(object Sender, RoutedEventArgs e)
    {
        GotoD(GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString()));
    }

    /// <summary>
    /// Reads the unit flag once and inserts nine rows at fixed indexes, choosing metric or imperial
    /// limits for each row. Calling it again without RemoveHCM6thPedRows first would insert a
    /// second set of rows.
    /// </summary>
    public void SetHCM6thPedRows()
    {
        mIsMetric = PropFormProject.ActiveNetwork.mIsMetric;

        SynchroGridRow row;

        // In both unit systems, metricLength and metricArea hold the short unit text used in row
        // labels, and englishLength and englishArea hold the long text used in tooltips.
        int decLevel;
        string metricLength;
        string englishLength;
        string metricArea;
        string englishArea;
        string speedUnit;
        if (mIsMetric)
        {
            englishLength = "(meters)";
            metricLength = "(m)";
            englishArea = "(sq.meters)";
            metricArea = "(sq.m)";
            speedUnit = "(km/h)";
            // Length rows show 2 decimals in metric and 1 in imperial. Area rows set their own
            // decimal places further down.
            decLevel = 2;
        }
        else
        {
            englishLength = "(feet)";
            metricLength = "(ft)";
            englishArea = "(sq.feet)";
            metricArea = "(sq.ft)";
            speedUnit = "(mph)";
            decLevel = 1;
        }

        // Every row below has a metric and an imperial variant that differ only in limits,
        // decimals and unit text. For crosswalk length, for example, the range is 3 to 27432 in
        // metric and 1 to 9000 in imperial.
        if (mIsMetric)
        {
            // Crosswalk length, right corner area and 85th percentile speed use
            // OverridableSynchroGridRow with the blue data brush. The other editable rows are
            // plain decimal rows.
            row = new OverridableSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.CrosswalkLength),
                MinValue = 3,
                MaxValue = 27432,
                DecimalPlaces = decLevel,
                RowLabel = $"Crosswalk Length {metricLength}",
                RowTooltip = $"Editable: Crosswalk Length {englishLength}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }
        else
        {
            row = new OverridableSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.CrosswalkLength),
                MinValue = 1,
                MaxValue = 9000,
                DecimalPlaces = decLevel,
                RowLabel = $"Crosswalk Length {metricLength}",
                RowTooltip = $"Editable: Crosswalk Length {englishLength}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }

        // Each inserted row is also recorded in _codeCreatedRows, so RemoveHCM6thPedRows removes
        // exactly these rows and leaves the others in the grid untouched.
        PropertyGrid.Rows.Insert(HCM6thRowCrosswalkLengthIndex, row);
        _codeCreatedRows.Add(row);

        if (mIsMetric)
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.CrosswalkWidth),
                MinValue = 0,
                MaxValue = 3048,
                DecimalPlaces = decLevel,
                RowLabel = $"Crosswalk Width {metricLength}",
                RowTooltip = $"Editable: Crosswalk Width {englishLength}"
            };
        }
        else
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.CrosswalkWidth),
                MinValue = 0,
                MaxValue = 1000,
                DecimalPlaces = decLevel,
                RowLabel = $"Crosswalk Width {metricLength}",
                RowTooltip = $"Editable: Crosswalk Width {englishLength}"
            };
        }

        PropertyGrid.Rows.Insert(HCM6thRowCrosswalkWidthIndex, row);
        _codeCreatedRows.Add(row);

        if (mIsMetric)
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerSizeA),
                MinValue = 3,
                MaxValue = 7772,
                DecimalPlaces = decLevel,
                RowLabel = $"Right Corner Size A {metricLength}",
                RowTooltip = $"Editable: Right Corner Width of Sidewalk A (Wa) {englishLength}"
            };
        }
        else
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerSizeA),
                MinValue = 1,
                MaxValue = 2550,
                DecimalPlaces = decLevel,
                RowLabel = $"Right Corner Size A {metricLength}",
                RowTooltip = $"Editable: Right Corner Width of Sidewalk A (Wa) {englishLength}"
            };
        }

        PropertyGrid.Rows.Insert(HCM6thRowRightCornerSizeAIndex, row);
        _codeCreatedRows.Add(row);

        if (mIsMetric)
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerSizeB),
                MinValue = 3,
                MaxValue = 7772,
                DecimalPlaces = decLevel,
                RowLabel = $"Right Corner Size B {metricLength}",
                RowTooltip = $"Editable: Right Corner Width of Sidewalk B (Wb) {englishLength}"
            };
        }
        else
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerSizeB),
                MinValue = 1,
                MaxValue = 2550,
                DecimalPlaces = decLevel,
                RowLabel = $"Right Corner Size B {metricLength}",
                RowTooltip = $"Editable: Right Corner Width of Sidewalk B (Wb) {englishLength}"
            };
        }

        PropertyGrid.Rows.Insert(HCM6thRowRightCornerSizeBIndex, row);
        _codeCreatedRows.Add(row);

        if (mIsMetric)
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerR),
                MinValue = 3,
                MaxValue = 7772,
                DecimalPlaces = decLevel,
                RowLabel = $"Right Corner Curb Radius {metricLength}",
                RowTooltip = $"Editable: Right Corner Curb Radius (R) {englishLength}"
            };
        }
        else
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerR),
                MinValue = 1,
                MaxValue = 2550,
                DecimalPlaces = decLevel,
                RowLabel = $"Right Corner Curb Radius {metricLength}",
                RowTooltip = $"Editable: Right Corner Curb Radius (R) {englishLength}"
            };
        }

        PropertyGrid.Rows.Insert(HCM6thRowRightCornerRIndex, row);
        _codeCreatedRows.Add(row);

        // Area always shows 2 decimals, whatever the unit system. Its upper limit is 608840 in
        // metric and 6553500 in imperial.
        if (mIsMetric)
        {
            row = new OverridableSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerArea),
                MinValue = 0,
                MaxValue = 608840,
                DecimalPlaces = 2,
                RowLabel = $"Right Corner Total Area {metricArea}",
                RowTooltip = $"Editable: Right Corner Total Area {englishArea}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }
        else
        {
            row = new OverridableSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerArea),
                MinValue = 0,
                MaxValue = 6553500,
                DecimalPlaces = 2,
                RowLabel = $"Right Corner Total Area {metricArea}",
                RowTooltip = $"Editable: Right Corner Total Area {englishArea}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }

        PropertyGrid.Rows.Insert(HCM6thRowRightCornerAreaIndex, row);
        _codeCreatedRows.Add(row);

        // Speed is shown as a whole number, limited to 402 km/h or 250 mph.
        if (mIsMetric)
        {
            row = new OverridableSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.Veh85thPercentileSpeed),
                MinValue = 0,
                MaxValue = 402,
                DecimalPlaces = 0,
                RowLabel = $"85th percentile speed {speedUnit}",
                RowTooltip = $"Editable: Vehicle 85th percentile speed {speedUnit}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }
        else
        {
            row = new OverridableSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.Veh85thPercentileSpeed),
                MinValue = 0,
                MaxValue = 250,
                DecimalPlaces = 0,
                RowLabel = $"85th percentile speed {speedUnit}",
                RowTooltip = $"Editable: Vehicle 85th percentile speed {speedUnit}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }

        PropertyGrid.Rows.Insert(HCM6thRowVeh85thPercentileSpeedIndex, row);
        _codeCreatedRows.Add(row);

        // The two read-only rows have no minimum or maximum. Per-ped area shows 2 decimals in
        // metric and 1 in imperial.
        if (mIsMetric)
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerAreaPerPed),
                IsReadOnly = true,
                DecimalPlaces = 2,
                RowLabel = $"Right Corner Area per Ped {metricArea}",
                RowTooltip = $"Read-only: Right Corner Area per Ped. {englishArea}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }
        else
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.RightCornerAreaPerPed),
                IsReadOnly = true,
                DecimalPlaces = 1,
                RowLabel = $"Right Corner Area per Ped {metricArea}",
                RowTooltip = $"Read-only: Right Corner Area per Ped. {englishArea}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }

        PropertyGrid.Rows.Insert(HCM6thRowRightCornerAreaPerPedIndex, row);
        _codeCreatedRows.Add(row);

        if (mIsMetric)
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.CrosswalkCirculationArea),
                IsReadOnly = true,
                DecimalPlaces = 2,
                RowLabel = $"Ped. Circulation Area {metricArea}",
                RowTooltip = $"Read-only: Crosswalk Circulation Area per Pedestrian {englishArea}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }
        else
        {
            row = new DecimalSynchroGridRow
            {
                FieldName = nameof(HCM6thPedViewModel.CrosswalkCirculationArea),
                IsReadOnly = true,
                DecimalPlaces = 1,
                RowLabel = $"Ped. Circulation Area {metricArea}",
                RowTooltip = $"Read-only: Crosswalk Circulation Area per Pedestrian {englishArea}",
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
        }

        PropertyGrid.Rows.Insert(HCM6thRowCrosswalkCirculationAreaIndex, row);
        _codeCreatedRows.Add(row);
    }

    /// <summary>
    /// Clears each row's events before removing it from the grid, then empties the list so the next
    /// SetHCM6thPedRows starts from an empty record.
    /// </summary>
    public void RemoveHCM6thPedRows()
    {
        foreach (var row in _codeCreatedRows)
        {
            row.ClearEvents();
            PropertyGrid.Rows.Remove(row);
        }

        _codeCreatedRows.Clear();
        return;
    }

    //==========================================================================================================

    public override void FormKeyDown(object Sender, KeyEventArgs e)
    {
        // F9 moves focus between the grid and the child form's property sheet. Ctrl+Enter saves
        // and stops there. A plain Enter is passed to the base handler as Tab, and every other key
        // is passed to it unchanged.
        var newKey = e.Key;

        switch (e.Key)
        {
            case Key.F9:
                // When the grid has focus but the child form is hidden, F9 moves focus nowhere and
                // is still passed to the base handler.
                if (PropertyGrid.IsFocused)
                {
                    if (mHCM6thPedNodeForm.Visibility == Visibility.Visible)
                    {
                        mHCM6thPedNodeForm.GetPropSheet().Focus();
                    }
                }
                else
                {
                    PropertyGrid.Focus();
                }

                break;
            case Key.Return:
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    SaveData();
                    e.Handled = true;
                    return;
                }

                // The replacement key reaches the base handler through a new KeyEventArgs built
                // from the original device, source and timestamp.
                newKey = Key.Tab;
                break;
        }

        base.FormKeyDown(Sender,
            new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, newKey));
    }

    /// <summary>
    /// Does nothing while no node is selected (id 0). Otherwise it saves the grid and, if the child
    /// form is visible, the child form as well.
    /// </summary>
    public override void SaveData()
    {
        if (PropFormNodeId == 0)
        {
            return;
        }

        base.SaveData();

        if (mHCM6thPedNodeForm.Visibility == Visibility.Visible)
        {
            mHCM6thPedNodeForm.SaveData();
        }
    }

    /// <summary>
    /// Walks the nine report columns and keeps only the approaches that exist at the node. Because
    /// of the ?. operator, a node that cannot be found skips every column. offset counts the filled
    /// columns: if only approaches for columns 1, 3 and 6 exist, grid columns 0 to 2 are filled and
    /// RemoveUnusedColumns(3, 0) drops the rest. The returned message is always empty.
    /// </summary>
    public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
    {
        var errorMessage = string.Empty;
        var offset = 0;

        // The child form receives the node id before any column is built.
        mHCM6thPedNodeForm.SetPropFormNodeId(node_id);

        for (var i = 1; i <= 9; i++)
        {
            var linkId = GrapHelpUnitUnit.ReportColumnApproachId(i);

            if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(node_id)?.GetApproach(linkId) == null)
            {
                continue;
            }

            // The column label is read from APPROACH_WORLD_POINT_LABELS at linkId - 1, so approach
            // ids are treated as 1-based here.
            PropertyFormViewModel.SetupColumn(offset,
                PropFormProject.ActiveNetwork.NetNode(node_id),
                linkId, DirectionEnum.LN_NONE,
                GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[linkId - 1], -1);

            ((HCM6thPedViewModel)PropertyFormViewModel.ItemsSource[offset]).HCM6thPed =
                mHCM6thPedNodeForm.HCM6thPed;
            offset++;
        }

        PropertyFormViewModel.RemoveUnusedColumns(offset, 0);

        // The base call runs only after the columns are in place, and the button hiding follows
        // it.
        base.SetNodeApproachProject(node_id, approach_id, project);

        DoDisableUneededButtons();

        // The child form is loaded and both forms are refreshed only when the selected node is a
        // signal. Any other node leaves the columns set up but not recalculated.
        if (PropFormNodeId > 0)
        {
            if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal)
            {
                mHCM6thPedNodeForm.SetLocalI(PropFormNodeId);
                mHCM6thPedNodeForm.UpdateData();
                UpdateData();
            }
            else
            {
                return errorMessage;
            }
        }
        else
        {
            return errorMessage;
        }

        return errorMessage;
    }

    #endregion

    #region private implementation
    /// <summary>
    /// Identifies this form as the HCM 6th pedestrian child window.
    /// </summary>
    protected override eChildWindow PropFormType()
    {
        return eChildWindow.cwHCM6thPedForm;
    }
    /// <summary>
    /// Rows inserted by SetHCM6thPedRows, kept so that RemoveHCM6thPedRows can take them out again.
    /// </summary>
    private readonly List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

    /// <summary>
    /// Runs after a grid edit, with a column view model as sender, and from UpdateData, with this
    /// form as sender. In the second case viewModel is null, so only the recalculation at the end
    /// runs. Nothing happens unless the current node exists and is a signal.
    /// </summary>
    public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        var viewModel = sender as HCM6thPedViewModel;

        if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId) == null)
        {
            return;
        }

        if (!(((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal))
        {
            return;
        }

        CoreSignal signal = (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);

        if (viewModel != null)
        {
            // An edit on a column whose approach no longer exists at the signal is dropped without
            // writing or recalculating.
            if (signal.GetApproach(viewModel.ApproachId) == null)
            {
                return;
            }

            // The crosswalk write for that one approach runs inside a network transaction that is
            // closed with an empty flag set. The integrity check runs only after the transaction
            // has ended.
            PropFormProject.ActiveNetwork.BeginTrans(true);

            ((HCM_Signal_PedBase)viewModel.HCM6thPed).WriteCrosswalkParameters(signal,
                viewModel.ApproachId);

            PropFormProject.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>());

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }
        // Both paths, edit and refresh, reach the recalculation only when the node id is positive
        // and the node is a signal.
        if (PropFormNodeId > 0)
        {
            if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal)
            {
                signal =
                    (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // Recalculates on the child form's HCM6thPed, the object that SetNodeApproachProject
        // assigned to each column's view model.
        mHCM6thPedNodeForm.HCM6thPed.CalculateHCMPed(signal);
    }

    /// <summary>
    /// When the network's unit flag differs from the one the rows were built with, the rows are
    /// rebuilt before the refresh. A failure in the recalculation is only logged, so the grid is
    /// still rebound and refreshed afterwards.
    /// </summary>
    public override void UpdateData()
    {
        if (mIsMetric != PropFormProject.ActiveNetwork.mIsMetric)
        {
            RemoveHCM6thPedRows();
            SetHCM6thPedRows();
        }

        try
        {
            // With this form as sender and null arguments, DataChanged writes nothing and only
            // recalculates.
            DataChanged(this, null);
        }
        catch (Exception e)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message,
                "HCM6thPedForm.UpdateData", TExceptionLevel.elLogOnly);
        }

        // The grid is rebound to the view model's items and groups after the recalculation, so it
        // shows the recalculated values.
        PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
        PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;

        PropertyFormViewModel.Refresh();
        PropertyGrid.RefreshCellStyles();
        if (mHCM6thPedNodeForm.Visibility == Visibility.Visible)
        {
            mHCM6thPedNodeForm.UpdateData();
        }
    }

    /// <summary>
    /// Hides SB0 and, for each of the nine report columns, the button named SB followed by dStr of
    /// the mapped approach id. Approach id 5 is skipped, so its button stays as it is.
    /// </summary>
    private void DoDisableUneededButtons()
    {
        ((Control)Panel1.FindName("SB0")).Visibility = Visibility.Collapsed;

        for (var i = 1; i <= 9; i++)
        {
            var linkIndex = GrapHelpUnitUnit.ReportColumnApproachId(i);

            if (linkIndex == 5)
            {
                continue;
            }

            ((Control)Panel1.FindName("SB" + GrapHelpUnitUnit.dStr(linkIndex))).Visibility =
                Visibility.Collapsed;
        }
    }
    #endregion
}
