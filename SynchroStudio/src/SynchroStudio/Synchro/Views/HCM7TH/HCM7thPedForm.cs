/*
 * Provides a property form that edits pedestrian crosswalk inputs in a grid with one column per
 * approach of the selected signal node, and hosts a node-level child form beside it. FormCreate
 * must run first: it builds the view model, fills the control-type combo list, inserts the
 * unit-dependent grid rows and creates the child form that the other methods use.
 * SetNodeApproachProject maps the node's approaches onto grid columns and gives every column the
 * child form's HCM7thPed object. Grid edits come back through DataChanged, which writes crosswalk
 * parameters inside a network transaction and then recalculates. UpdateData rebuilds the rows if
 * the network's unit system has changed and then refreshes both forms.
 */
using DevExpress.Xpf.Docking;
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioPresentation;
using LayoutItem = DevExpress.Xpf.Docking.LayoutItem;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    public partial class HCM7thPedForm : PropertyForm, IComponentConnector
    {
        /// <summary>
        /// These are the positions in PropertyGrid.Rows where SetHCM7thPedRows inserts its rows.
        /// The gaps between them belong to rows the grid already holds. The inserts run in
        /// ascending index order, so no later insert shifts an earlier row, and each constant stays
        /// equal to its row's final position.
        /// </summary>
        public const int HCM7thRowCrosswalkLengthIndex = 0;
        public const int HCM7thRowCrosswalkWidthIndex = 1;
        public const int HCM7thRowRightCornerSizeAIndex = 7;
        public const int HCM7thRowRightCornerSizeBIndex = 8;
        public const int HCM7thRowRightCornerRIndex = 9;
        public const int HCM7thRowRightCornerAreaIndex = 10;
        public const int HCM7thRowVeh85thPercentileSpeedIndex = 17;
        public const int HCM7thRowRightCornerAreaPerPedIndex = 18;
        public const int HCM7thRowCrosswalkCirculationAreaIndex = 20;
        /// <summary>
        /// Records the unit system the code-created rows were built for. UpdateData compares it
        /// with the active network to decide whether the rows must be rebuilt.
        /// </summary>
        internal bool mIsMetric;
        /// <summary>
        /// Created in FormCreate and then used by SaveData, FormKeyDown, SetNodeApproachProject,
        /// DataChanged and UpdateData, so none of these may run before FormCreate.
        /// </summary>
        public HCM7thPedNodeForm mHCM7thPedNodeForm;
        private delegate float DataChanged_GetInputLengthInFeet(int aInput);

        /// <summary>
        /// Holds only the rows this class inserted, so RemoveHCM7thPedRows can take those out
        /// without touching rows defined elsewhere.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows
        = new List<SynchroGridRow>();

        public HCM7thPedForm()
        {
            InitializeComponent();
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Selects the whole text of the clicked box, so the next typed value replaces it.
        /// </summary>
        public void EditsMouseDown(object Sender, MouseButtonEventArgs e)
        {
            ((TextBox)Sender).SelectionStart = 0;
            ((TextBox)Sender).SelectionLength = ((TextBox)Sender).Text.Length;
        }

        /// <summary>
        /// The base setup runs first, and the grid rows are inserted only after SetupGrid has
        /// prepared the grid.
        /// </summary>
        public void FormCreate(object Sender, System.EventArgs e)
        {
            base.FormCreate(Sender, e);

            // Passes DataChanged as the view model's change callback, which is how grid edits
            // reach the network.
            this.PropertyFormViewModel = new SynchroGridPropViewModel<HCM7thPedViewModel, PropFormGroupViewModel>(this, this.DataChanged);
            this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            // Node id 0 means no node is loaded yet; SaveData returns without saving and
            // SetNodeApproachProject skips its refresh until a real id is set.
            this.PropFormNodeId = 0;
            this.PropFormApproachId = 0;

            // Each entry's Value (0 to 4) is the number stored for the control type, and its Name
            // is looked up by the matching constant. The entries are appended to the shared
            // resource list on every call.
            ArrayList ccV = this.Resources["ControlTypeComboValues"] as ArrayList;
            ccV.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_NONE_CONTROL], Value = 0 });
            ccV.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_ACTUATED], Value = 1 });
            ccV.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_PRETIMED], Value = 2 });
            ccV.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_ACTUATED_REST_IN_WALK], Value = 3 });
            ccV.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_NO_SIGNAL_HEAD], Value = 4 });

            SetupGrid(this.PropertyGrid, false);
            this.SetHCM7thPedRows();

            // The child form is attached to ChildFormContainer and made visible. Several methods
            // below act on it only while it stays Visible.
            this.mHCM7thPedNodeForm = new HCM7thPedNodeForm();
            this.mHCM7thPedNodeForm.SetOwnerForm(this, this.ChildFormContainer);
            this.mHCM7thPedNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            this.mHCM7thPedNodeForm.Focus();
            this.mHCM7thPedNodeForm.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unchecks the vehicle and bicycle tabs, so neither looks selected while this form is
        /// showing.
        /// </summary>
        public void FormShow(object Sender, DependencyPropertyChangedEventArgs e)
        {
            this.VehicleModeTab.IsChecked = false;
            this.BicycleModeTab.IsChecked = false;
        }

        /// <summary>
        /// Tabs other than these two are ignored, so checking any other tab leaves the current form
        /// in place.
        /// </summary>
        public void HCM7thModeTabControlChange(object sender, RoutedEventArgs e)
        {
            if (sender == this.VehicleModeTab)
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thVehicleForm);
            else if (sender == this.BicycleModeTab)
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thBicycleForm);
        }

        /// <summary>
        /// Entering the grid commits any pending edits through SaveData.
        /// </summary>
        public void PropEnterGrid(object Sender)
        {
            this.SaveData();
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            // Reads only the third character of the sender's name. A button named SB4 yields the
            // digit 4, so this works for single-digit button names only.
            int iRow = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            this.GotoD(iRow);
        }
        /// <summary>
        /// Inserts the code-created rows with labels, ranges and decimals that match the active
        /// network's unit system. It must run on a grid that holds no code-created rows: after
        /// RemoveHCM7thPedRows, or only once from FormCreate.
        /// </summary>
        public void SetHCM7thPedRows()
        {
            SynchroGridRow NewRow;
            int iDecimals;
            string sLenUnits;
            string sLenLongUnits;
            string sAreaUnits;
            string sAreaLongUnits;
            string sSpeedUnits;


            // Caches the unit system here so UpdateData can later detect a switch between metric
            // and imperial.
            this.mIsMetric = ((CoreNetwork)this.PropFormProject.ActiveNetwork).mIsMetric;
            if (this.mIsMetric)
            {
                sLenLongUnits = "(meters)";
                sLenUnits = "(m)";
                sAreaLongUnits = "(sq.meters)";
                sAreaUnits = "(sq.m)";
                sSpeedUnits = "(km/h)";
                // Length rows show 2 decimals in metric and 1 in imperial. The area, speed and
                // read-only rows below set their own decimals instead.
                iDecimals = 2;
            }
            else
            {
                sLenLongUnits = "(feet)";
                sLenUnits = "(ft)";
                sAreaLongUnits = "(sq.feet)";
                sAreaUnits = "(sq.ft)";
                sSpeedUnits = "(mph)";
                iDecimals = 1;
            }

            // Crosswalk length and the other Overridable rows use a different row type from the
            // plain Decimal rows and are drawn in the SynchroDataBlueColor brush. Each has its own
            // range for each unit system.
            if (this.mIsMetric)
            {
                NewRow = new OverridableSynchroGridRow
                {
                    FieldName = "CrosswalkLength",
                    MinValue = 3,
                    MaxValue = 27432,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Crosswalk Length " + sLenUnits,
                    RowTooltip = "Editable: Crosswalk Length " + sLenLongUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            else
            {
                NewRow = new OverridableSynchroGridRow
                {
                    FieldName = "CrosswalkLength",
                    MinValue = 1,
                    MaxValue = 9000,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Crosswalk Length " + sLenUnits,
                    RowTooltip = "Editable: Crosswalk Length " + sLenLongUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            // Inserting at index 0 before index 1 and so on keeps every row at its constant.
            // Reordering these blocks would shift rows already placed.
            this.PropertyGrid.Rows.Insert(HCM7thRowCrosswalkLengthIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

            if (this.mIsMetric)
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "CrosswalkWidth",
                    MinValue = 0,
                    MaxValue = 3048,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Crosswalk Width " + sLenUnits,
                    RowTooltip = "Editable: Crosswalk Width " + sLenLongUnits,
                };
            }
            else
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "CrosswalkWidth",
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Crosswalk Width " + sLenUnits,
                    RowTooltip = "Editable: Crosswalk Width " + sLenLongUnits,
                };
            }
            this.PropertyGrid.Rows.Insert(HCM7thRowCrosswalkWidthIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

            if (this.mIsMetric)
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "RightCornerSizeA",
                    MinValue = 3,
                    MaxValue = 7772,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Right Corner Size A " + sLenUnits,
                    RowTooltip = "Editable: Right Corner Width of Sidewalk A (Wa) " + sLenLongUnits,
                };
            }
            else
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "RightCornerSizeA",
                    MinValue = 1,
                    MaxValue = 2550,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Right Corner Size A " + sLenUnits,
                    RowTooltip = "Editable: Right Corner Width of Sidewalk A (Wa) " + sLenLongUnits,
                };
            }
            this.PropertyGrid.Rows.Insert(HCM7thRowRightCornerSizeAIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

            if (this.mIsMetric)
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "RightCornerSizeB",
                    MinValue = 3,
                    MaxValue = 7772,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Right Corner Size B " + sLenUnits,
                    RowTooltip = "Editable: Right Corner Width of Sidewalk B (Wb) " + sLenLongUnits,
                };
            }
            else
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "RightCornerSizeB",
                    MinValue = 1,
                    MaxValue = 2550,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Right Corner Size B " + sLenUnits,
                    RowTooltip = "Editable: Right Corner Width of Sidewalk B (Wb) " + sLenLongUnits,
                };
            }
            this.PropertyGrid.Rows.Insert(HCM7thRowRightCornerSizeBIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

            if (this.mIsMetric)
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "RightCornerR",
                    MinValue = 3,
                    MaxValue = 7772,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Right Corner Curb Radius " + sLenUnits,
                    RowTooltip = "Editable: Right Corner Curb Radius (R) " + sLenLongUnits,
                };
            }
            else
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "RightCornerR",
                    MinValue = 1,
                    MaxValue = 2550,
                    DecimalPlaces = iDecimals,
                    RowLabel = "Right Corner Curb Radius " + sLenUnits,
                    RowTooltip = "Editable: Right Corner Curb Radius (R) " + sLenLongUnits,
                };
            }
            this.PropertyGrid.Rows.Insert(HCM7thRowRightCornerRIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

            if (this.mIsMetric)
            {
                // Total area uses 2 decimals in both unit systems, not iDecimals.
                NewRow = new OverridableSynchroGridRow
                {
                    FieldName = "RightCornerArea",
                    MinValue = 0,
                    MaxValue = 608840,
                    DecimalPlaces = 2,
                    RowLabel = "Right Corner Total Area " + sAreaUnits,
                    RowTooltip = "Editable: Right Corner Total Area " + sAreaLongUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            else
            {
                NewRow = new OverridableSynchroGridRow
                {
                    FieldName = "RightCornerArea",
                    MinValue = 0,
                    MaxValue = 6553500,
                    DecimalPlaces = 2,
                    RowLabel = "Right Corner Total Area " + sAreaUnits,
                    RowTooltip = "Editable: Right Corner Total Area " + sAreaLongUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            this.PropertyGrid.Rows.Insert(HCM7thRowRightCornerAreaIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

            if (this.mIsMetric)
            {
                // Speed is shown as a whole number in both unit systems, with only the upper limit
                // changing.
                NewRow = new OverridableSynchroGridRow
                {
                    FieldName = "Veh85thPercentileSpeed",
                    MinValue = 0,
                    MaxValue = 402,
                    DecimalPlaces = 0,
                    RowLabel = "85th percentile speed " + sSpeedUnits,
                    RowTooltip = "Editable: Vehicle 85th percentile speed " + sSpeedUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            else
            {
                NewRow = new OverridableSynchroGridRow
                {
                    FieldName = "Veh85thPercentileSpeed",
                    MinValue = 0,
                    MaxValue = 250,
                    DecimalPlaces = 0,
                    RowLabel = "85th percentile speed " + sSpeedUnits,
                    RowTooltip = "Editable: Vehicle 85th percentile speed " + sSpeedUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            this.PropertyGrid.Rows.Insert(HCM7thRowVeh85thPercentileSpeedIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

            if (this.mIsMetric)
            {
                // The two read-only area rows have no min or max because the user never types into
                // them. Their values come from the calculation, shown to 2 decimals in metric and
                // 1 in imperial.
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "RightCornerAreaPerPed",
                    IsReadOnly = true,
                    DecimalPlaces = 2,
                    RowLabel = "Right Corner Area per Ped " + sAreaUnits,
                    RowTooltip = "Read-only: Right Corner Area per Ped. " + sAreaLongUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            else
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "RightCornerAreaPerPed",
                    IsReadOnly = true,
                    DecimalPlaces = 1,
                    RowLabel = "Right Corner Area per Ped " + sAreaUnits,
                    RowTooltip = "Read-only: Right Corner Area per Ped. " + sAreaLongUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            this.PropertyGrid.Rows.Insert(HCM7thRowRightCornerAreaPerPedIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

            if (this.mIsMetric)
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "CrosswalkCirculationArea",
                    IsReadOnly = true,
                    DecimalPlaces = 2,
                    RowLabel = "Ped. Circulation Area " + sAreaUnits,
                    RowTooltip = "Read-only: Crosswalk Circulation Area per Pedestrian " + sAreaLongUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            else
            {
                NewRow = new DecimalSynchroGridRow
                {
                    FieldName = "CrosswalkCirculationArea",
                    IsReadOnly = true,
                    DecimalPlaces = 1,
                    RowLabel = "Ped. Circulation Area " + sAreaUnits,
                    RowTooltip = "Read-only: Crosswalk Circulation Area per Pedestrian " + sAreaLongUnits,
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
            }
            this.PropertyGrid.Rows.Insert(HCM7thRowCrosswalkCirculationAreaIndex, NewRow);
            this._codeCreatedRows.Add(NewRow);

        }

        /// <summary>
        /// Detaches and removes exactly the rows recorded in _codeCreatedRows, so SetHCM7thPedRows
        /// can insert a fresh set for the other unit system.
        /// </summary>
        public void RemoveHCM7thPedRows()
        {
            foreach (SynchroGridRow row in this._codeCreatedRows)
            {
                // Events are cleared before removal so the discarded row stops reacting to the
                // grid.
                row.ClearEvents();
                this.PropertyGrid.Rows.Remove(row);
            }
            // Emptying the list keeps the next SetHCM7thPedRows from tracking stale rows that are
            // no longer in the grid.
            this._codeCreatedRows.Clear();
        }

        /// <summary>
        /// Every key except Ctrl+Return is passed on to the base handler, sometimes with a
        /// different key.
        /// </summary>
        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
            Key newKey = e.Key;

            switch (e.Key)
            {
                // F9 moves focus from the grid to the child form's property sheet while that form
                // is visible. From anywhere else it moves focus to the grid.
                case Key.F9:
                    if (this.PropertyGrid.IsFocused)
                    {
                        if (this.mHCM7thPedNodeForm.Visibility == Visibility.Visible)
                            this.mHCM7thPedNodeForm.GetPropSheet().Focus();
                    }
                    else
                        this.PropertyGrid.Focus();
                    break;
                case Key.Return:
                    // Ctrl+Return saves and marks the key handled without reaching the base
                    // handler. A plain Return is sent on as Tab, so Enter moves to the next field.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        this.SaveData();
                        e.Handled = true;
                        return;
                    }
                    else
                        newKey = Key.Tab;
                    break;
            }

            // A new KeyEventArgs is built because the key of the original event cannot be changed.
            // Only the replaced key is taken over; the original's Handled state is not.
            base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, newKey));

        }

        /// <summary>
        /// Saves nothing until a node is loaded. It then saves the grid through the base form, and
        /// the child form too when it is visible.
        /// </summary>
        public override void SaveData()
        {
            if (this.PropFormNodeId == 0)
                return;

            base.SaveData();
            // The child form is skipped when it is not visible, so its edits are saved only while
            // it is shown.
            if (this.mHCM7thPedNodeForm.Visibility == Visibility.Visible)
                this.mHCM7thPedNodeForm.SaveData();
        }

        /// <summary>
        /// Builds one grid column for each approach that exists on the node and removes the rest.
        /// The child form's node id is set before any columns are built. The method returns an
        /// empty string on every path.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string str = string.Empty;
            int column_index1;
            int index = 0;
            // Runs before the columns are built so the child form knows which node it belongs to.
            this.mHCM7thPedNodeForm.SetPropFormNodeId(node_id);
            // Walks approach slots 1 to 9, maps each to a column id and fills grid columns one
            // after another. For example, a node with approaches in three of the slots fills
            // columns 0, 1 and 2. A node that is missing gives null from the null-conditional
            // call, so no columns are filled.
            for (int approachIndex = 1; approachIndex <= 9; ++approachIndex)
            {
                column_index1 = GrapHelpUnitUnit.ReportColumnApproachId(approachIndex);
                if (((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(node_id)?.GetApproach(column_index1) != null)
                {
                    // The label lookup subtracts 1 because column ids start at 1. Every column
                    // then gets the same HCM7thPed object as the child form, so edits in any
                    // column and the node-level calculation work on one shared instance.
                    this.PropertyFormViewModel.SetupColumn(index, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(node_id), column_index1, DirectionEnum.LN_NONE, GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[column_index1 - 1], -1);
                    (this.PropertyFormViewModel.ItemsSource[index] as HCM7thPedViewModel).HCM7thPed = this.mHCM7thPedNodeForm.HCM7thPed;
                    ++index;
                }
            }

            // Removes the columns left over from an earlier node that had more approaches. With
            // index 0, every column is removed.
            this.PropertyFormViewModel.RemoveUnusedColumns(index, 0);
            base.SetNodeApproachProject(node_id, approach_id, project);

            this.DoDisableUneededButtons();

            // The refresh runs only when the base call leaves a positive node id that is a signal.
            // Otherwise the method returns without loading data.
            if (this.PropFormNodeId > 0)
            {
                if (((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId) is CoreSignal)
                {
                    this.mHCM7thPedNodeForm.SetLocalI(this.PropFormNodeId);
                    this.mHCM7thPedNodeForm.UpdateData();
                    this.UpdateData();
                }
                else
                    return str;
            }
            else
                return str;
            return str;
        }

        protected override eChildWindow PropFormType() => eChildWindow.cwHCM7thPedForm;

        /// <summary>
        /// UpdateData calls this with the form itself as sender, which is not a view model, so only
        /// the recalculation runs. A grid edit sends a view model, which first writes that
        /// approach's crosswalk inputs. The event args are not read.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = sender as HCM7thPedViewModel;

            // Non-signal nodes and missing nodes are left alone, because the write and the
            // calculation both need a CoreSignal.
            var coreNode = ((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
            if (coreNode == null)
                return;

            if (!(coreNode is CoreSignal))
                return;

            CoreSignal TSignalNode = (CoreSignal)coreNode;


            if (vm != null)
            {
                // If the approach has no link in the node's geometry, the method returns before
                // writing or recalculating.
                var link = TSignalNode.geometry.GetLink(vm.ApproachId);
                if (link == null)
                    return;

                ((CoreNetwork)PropFormProject.ActiveNetwork).BeginTrans(true);
                ((HCM_Signal_PedBase)vm.HCM7thPed).WriteCrosswalkParameters(TSignalNode, vm.ApproachId);

                ((CoreNetwork)this.PropFormProject.ActiveNetwork).EndTrans(default(SetOf<EFlagsEnum>));
                // Runs the integrity check after the transaction has ended, so it sees the values
                // just written.
                SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
            }


            // Fetches the signal again by PropFormNodeId and then recalculates with the shared
            // HCM7thPed object. This comes after the write, so the read-only area values reflect
            // the new inputs.
            if (this.PropFormNodeId > 0)
            {
                if (((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId) is CoreSignal)
                    TSignalNode = (CoreSignal)((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId);
                else
                    return;
            }
            else
                return;
            ((HCM_Signal_PedBase)this.mHCM7thPedNodeForm.HCM7thPed).CalculateHCMPed(TSignalNode);
        }

        /// <summary>
        /// Rebuilds the rows if the unit system changed, recalculates, then rebinds and refreshes
        /// the grid and the visible child form.
        /// </summary>
        public override void UpdateData()
        {

            // The rows carry unit labels and ranges, so a unit change since SetHCM7thPedRows
            // forces removal and reinsertion before any values are shown.
            if (this.mIsMetric != ((CoreNetwork)this.PropFormProject.ActiveNetwork).mIsMetric)
            {
                this.RemoveHCM7thPedRows();
                this.SetHCM7thPedRows();
            }

            // A failed recalculation is only logged (elLogOnly), so the grid below is still
            // rebound and refreshed.
            try
            {
                this.DataChanged(this, null);
            }
            catch (Exception s)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.
                    PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, s.Message,
                    "HCM7thPedForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }

            // Rebinds both sources because SetNodeApproachProject may have added or removed
            // columns.
            this.PropertyGrid.ItemsSource = this.PropertyFormViewModel.ItemsSource;
            this.PropertyGrid.GroupItemsSource = this.PropertyFormViewModel.GroupItemsSource;
            this.PropertyFormViewModel.Refresh();
            this.PropertyGrid.RefreshCellStyles();

            // The child form is refreshed only while it is visible, the same rule SaveData uses.
            if (this.mHCM7thPedNodeForm.Visibility == Visibility.Visible)
            {
                this.mHCM7thPedNodeForm.UpdateData();
            }
        }


        /// <summary>
        /// Hides SB0, and for each of the nine approach slots hides the SB button named after its
        /// column id. The button for column id 5 is left as it is.
        /// </summary>
        private void DoDisableUneededButtons()
        {
            Control control1 = (Control)Panel1.FindName("SB0");
            control1.Visibility = Visibility.Collapsed;
            Control control2 = (Control)Panel1.FindName("SB4");
            // Column ids come from the same slot-to-column mapping that SetNodeApproachProject
            // uses, so the button names follow the approach layout.
            for (int approachIndex = 1; approachIndex <= 9; ++approachIndex)
            {
                int column_index1 = GrapHelpUnitUnit.ReportColumnApproachId(approachIndex);
                if (column_index1 != 5)
                {
                    control1 = (Control)this.Panel1.FindName("SB" + GrapHelpUnitUnit.dStr(column_index1));
                    control1.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
