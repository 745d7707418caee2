/*
 * Shows and edits HCM7th bicycle inputs for the approaches of one signal node in a property grid,
 * next to a child node form that holds the node-level HCM7thBicycle object. FormCreate builds the
 * grid and inserts the unit-labelled width rows. SetNodeApproachProject then fills one column for
 * each approach that exists and gives each column view model the child form's HCM7thBicycle, so
 * all columns and the child form share that one object. Edits reach DataChanged, which writes that
 * approach's bike lane parameters inside an undoable network transaction and recalculates the
 * node's bicycle results. UpdateData rebuilds the inserted rows when the network's unit system has
 * changed, reruns the calculation and refreshes the grid and the child form.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using SynchroStudioCore.Synchro;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM7TH;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    public partial class HCM7thBicycleForm
    {
        #region Variables

        /// <summary>
        /// Final grid positions of the rows that SetHCM7thBicycleRows inserts. The rows are
        /// inserted in ascending order, so each earlier insert is already counted when the next one
        /// lands, and each constant is the row's final index.
        /// </summary>
        const int HCM7thRowCrossStreetWidthIndex = 3;
        const int HCM7thRowThroughLaneWidthIndex = 5;
        const int HCM7thRowBicycleLaneWidthIndex = 6;
        const int HCM7thRowStripedParkingWidthIndex = 7;
        const int HCM7thRowPavedShoulderWidthIndex = 8;

        /// <summary>
        /// Child form for node-level values; its HCM7thBicycle object is shared with every column
        /// view model.
        /// </summary>
        public HCM7thBicycleNodeForm mHCM7thBicycleNodeForm;
        /// <summary>
        /// Unit system that the inserted rows were built for; UpdateData compares it with the
        /// network's setting to decide whether the rows must be rebuilt.
        /// </summary>
        internal bool mIsMetric;

        /// <summary>
        /// Rows added in code rather than in markup, kept so they can be detached and removed
        /// before being recreated with other units.
        /// </summary>
        private readonly List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        #endregion

        #region Initialization and Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="HCM7thBicycleForm"/> class.
        /// </summary>
        public HCM7thBicycleForm()
        {
            InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            // DataChanged is passed in as the callback, so property edits in any column view model
            // are routed to this form's DataChanged.
            PropertyFormViewModel = new SynchroGridPropViewModel<HCM7thBicycleViewModel, PropFormGroupViewModel>(this, DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            // Node id 0 means no node is selected yet; SaveData does nothing until
            // SetNodeApproachProject sets a real node.
            PropFormNodeId = 0;
            PropFormApproachId = 0;
            SetupGrid(PropertyGrid, false);
            // The grid must be set up before rows are inserted, because the insert indices count
            // the rows it already holds.
            SetHCM7thBicycleRows();

            mHCM7thBicycleNodeForm = new HCM7thBicycleNodeForm();
            // The child form is hosted in ChildFormContainer and is visible from the start, so
            // SaveData and UpdateData also act on it.
            mHCM7thBicycleNodeForm.SetOwnerForm(this, ChildFormContainer);
            mHCM7thBicycleNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            mHCM7thBicycleNodeForm.Focus();
            mHCM7thBicycleNodeForm.Visibility = Visibility.Visible;
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Entering the grid commits any pending edits first.
        /// </summary>
        public void PropEnterGrid(object Sender)
        {
            SaveData();
        }

        public void SetHCM7thBicycleRows()
        {
            // The flag is cached here so UpdateData can tell later whether the network's units
            // have switched since these rows were built.
            mIsMetric = ((CoreNetwork)PropFormProject.ActiveNetwork).mIsMetric;

            string unitString;
            string unitPostFix;
            int primaryDecimalPlaces;
            // Metric lengths show two decimals and imperial lengths show one, for example 3.65 m
            // against 12.0 ft.
            if (mIsMetric)
            {
                unitString = " (meters)";
                unitPostFix = " (m)";
                primaryDecimalPlaces = 2;
            }
            else
            {
                unitString = " (feet)";
                unitPostFix = " (ft)";
                primaryDecimalPlaces = 1;
            }

            // Row for the cross street width; it uses the overridable row type, unlike the plain
            // decimal rows below.
            SynchroGridRow newRow = new OverridableSynchroGridRow()
            {
                FieldName = "CrossStreetWidth",
                MinValue = 0,
                MaxValue = 9000,
                DecimalPlaces = primaryDecimalPlaces,
                RowLabel = "Cross Street Width" + unitPostFix,
                RowTooltip = "Editable: Curb to Curb Width of the Cross Street" + unitString,
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
            PropertyGrid.Rows.Insert(HCM7thRowCrossStreetWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);

            // The through lane width is displayed only and cannot be edited in the grid.
            newRow = new DecimalSynchroGridRow()
            {
                FieldName = "ThroughLaneWidth",
                IsReadOnly = true,
                MinValue = 0,
                MaxValue = 1000,
                DecimalPlaces = primaryDecimalPlaces,
                RowLabel = "Through Lane Width" + unitPostFix,
                RowTooltip = "Read-only: Width of the Outside Through Lane" + unitString,
                Foreground = Resources["SynchroDataBlueColor"] as Brush
            };
            PropertyGrid.Rows.Insert(HCM7thRowThroughLaneWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);

            // A width of 0 means that no bicycle lane is provided.
            newRow = new DecimalSynchroGridRow()
            {
                FieldName = "BicycleLaneWidth",
                MinValue = 0,
                MaxValue = 255,
                DecimalPlaces = primaryDecimalPlaces,
                RowLabel = "Bicycle Lane Width" + unitPostFix,
                RowTooltip = "Editable: Width of the Bicycle Lane, 0.0 If Bicycle Lane Not Provided" + unitString
            };
            PropertyGrid.Rows.Insert(HCM7thRowBicycleLaneWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);

            newRow = new DecimalSynchroGridRow()
            {
                FieldName = "StripedParkingWidth",
                MinValue = 0,
                MaxValue = 1000,
                DecimalPlaces = primaryDecimalPlaces,
                RowLabel = "Striped Parking Lane Width" + unitPostFix,
                RowTooltip = "Editable: Striped Parking Lane Width" + unitString
            };
            PropertyGrid.Rows.Insert(HCM7thRowStripedParkingWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);

            newRow = new DecimalSynchroGridRow()
            {
                FieldName = "PavedShoulderWidth",
                MinValue = 0,
                MaxValue = 255,
                DecimalPlaces = primaryDecimalPlaces,
                RowLabel = "Paved Shoulder Width" + unitPostFix,
                RowTooltip = "Editable: Width of Paved Outside Shoulder" + unitString
            };
            PropertyGrid.Rows.Insert(HCM7thRowPavedShoulderWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);
        }

        /// <summary>
        /// Detaches each row's events before removing it, then empties the list so a later
        /// SetHCM7thBicycleRows call starts from nothing.
        /// </summary>
        private void RemoveHCM7thBicycleRows()
        {
            foreach (var row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Selects the whole text of the clicked box, so typing replaces the old value.
        /// </summary>
        public void EditsMouseDown(object Sender, MouseButtonEventArgs e)
        {
            ((TextBox)Sender).SelectionStart = 0;
            ((TextBox)Sender).SelectionLength = ((TextBox)Sender).Text.Length;
        }
        /// <summary>
        /// The empty override means the base class's key-up handling does not run for this form.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {

        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            // Takes the character after the "SB" prefix of the button name, such as '4' from SB4,
            // converts it with dVal and passes the result to GotoD.
            GotoD(GrapHelpUnitUnit.dVal((((Control)Sender).Name)[2].ToString()));
        }

        /// <summary>
        /// The close box returns to the map view.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The vehicle and pedestrian tabs switch the main window to the matching HCM7th form; this
        /// form itself stays the bicycle one.
        /// </summary>
        public void HCM7thModeTabControlChange(object sender, RoutedEventArgs e)
        {
            // We check for the sender and open other form's window accordingly
            if (sender == VehicleModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thVehicleForm);
            }
            else if (sender == PedestrianModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thPedForm);
            }
        }

        /// <summary>
        /// Both mode tabs are unchecked each time the form's visibility changes, so neither tab
        /// appears selected here.
        /// </summary>
        public void FormShow(object Sender, DependencyPropertyChangedEventArgs e)
        {
            VehicleModeTab.IsChecked = false;
            PedestrianModeTab.IsChecked = false;
        }

        /// <summary>
        /// Builds one column for each approach that exists, in report column order, and then loads
        /// and recalculates the node data if the node is a signal. Each path returns an empty
        /// message.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            var msg = string.Empty;
            var node = 0;
            var index = 0;

            // The child form receives the node first, so its HCM7thBicycle belongs to this node
            // before it is shared with the columns below.
            mHCM7thBicycleNodeForm.SetPropFormNodeId(node_id);

            // Columns are packed together: if only report columns 1 and 3 have approaches, they
            // become grid columns 0 and 1, and index ends at 2.
            for (var i = 1; i <= 9; i++)
            {
                node = GrapHelpUnitUnit.ReportColumnApproachId(i);
                if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(node_id)?.GetApproach(node) != null)
                {
                    // Approach ids are 1-based, hence the node - 1 when picking the column label.
                    PropertyFormViewModel.SetupColumn(index, ((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(node_id), node, DirectionEnum.LN_NONE, GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[node - 1], -1);
                    (PropertyFormViewModel.ItemsSource[index] as HCM7thBicycleViewModel).HCM7thBicycle = mHCM7thBicycleNodeForm.HCM7thBicycle;
                    index++;
                }
            }

            // Drops any columns left over from a node that had more approaches.
            PropertyFormViewModel.RemoveUnusedColumns(index, 0);
            base.SetNodeApproachProject(node_id, approach_id, project);
            DoDisableUneededButtons();
            if (PropFormNodeId > 0)
            {
                // Only signal nodes get their bike parameters read and recalculated; for any other
                // node the columns are built but not refreshed.
                if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal signalNode)
                {
                    mHCM7thBicycleNodeForm.SetLocalI(PropFormNodeId);
                    mHCM7thBicycleNodeForm.HCM7thBicycle.ReadBikeParameters(signalNode);
                    mHCM7thBicycleNodeForm.UpdateData();
                    UpdateData();
                }
                else
                {
                    return msg;
                }
            }
            else
            {
                return msg;
            }

            return msg;
        }

        /// <summary>
        /// Skips saving while no node is selected. It saves the child form only while it is shown.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0) return;
            base.SaveData();
            if (mHCM7thBicycleNodeForm.Visibility == Visibility.Visible)
            {
                mHCM7thBicycleNodeForm.SaveData();
            }
        }

        /// <summary>
        /// Ctrl+Enter saves and stops there. Plain Enter is passed on to the base handler as Tab,
        /// so it moves to the next field. F9 toggles focus between the property grid and the child
        /// form's sheet.
        /// </summary>
        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
            var key = e.Key;
            switch (key)
            {
                case Key.Return:
                    {
                        if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                        {
                            SaveData();
                            e.Handled = true;
                            return;
                        }
                        key = Key.Tab;
                    }

                    break;
                case Key.F9:
                    {
                        if (PropertyGrid.IsFocused)
                        {
                            if (mHCM7thBicycleNodeForm.Visibility == Visibility.Visible)
                            {
                                mHCM7thBicycleNodeForm.GetPropSheet().Focus();
                            }
                        }
                        else
                        {
                            PropertyGrid.Focus();
                        }
                    }

                    break;
            }


            // A new event is built so that the base handler sees the replacement key, such as Tab
            // for Enter.
            base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
        }

        /// <summary>
        /// When a column view model is the sender, it writes that approach's values to the network
        /// and then recalculates. Any other sender, such as the form itself from UpdateData, leads
        /// straight to the recalculation.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var hcmbvm = sender as HCM7thBicycleViewModel;

            // Nothing is written or calculated unless the current node exists and is a signal.
            if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) == null) return;
            CoreSignal tsignalNode;
            if (!(((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal))
            {
                return;
            }

            tsignalNode = (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);

            if (hcmbvm != null)
            {
                var link = tsignalNode.GetApproach(hcmbvm.ApproachId);
                // A column whose approach no longer exists on the node is ignored.
                if (link == null) return;

                ((CoreNetwork)PropFormProject.ActiveNetwork).BeginTrans(true);
                // The node state is saved for undo inside the transaction, before the write, so
                // undo restores the values from before the edit.
                tsignalNode.SaveForUndo();

                hcmbvm.HCM7thBicycle.WriteBikeLaneParameters(link);
                // The node is marked with a bicycle change before the transaction ends, so that
                // the change is reported when it closes.
                var changes = new SetOf<ChangeEnumsSetEnum>();
                changes.Add(ChangeEnumsSetEnum.NODE_CHANGE_BICYCLE);
                tsignalNode.AddToNodeCurrentChanges(changes);

                ((CoreNetwork)PropFormProject.ActiveNetwork).EndTrans(default(SetOf<EFlagsEnum>));
                // After each committed edit, an integrity check is run on the network.
                SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
            }

            // The node is fetched again and checked before calculating; a missing node id or a
            // node that is not a signal ends the method without a calculation.
            if (PropFormNodeId > 0)
            {
                if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal)
                {
                    tsignalNode = (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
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

            ((HCM_BicycleBase)mHCM7thBicycleNodeForm.HCM7thBicycle).CalculateHCMBicycle(tsignalNode);
        }

        /// <summary>
        /// Rows are rebuilt only when the unit system differs from the one cached in mIsMetric.
        /// After that it reruns the calculation, reloads the bike parameters and rebinds the grid.
        /// </summary>
        public override void UpdateData()
        {
            if (mIsMetric != ((CoreNetwork)PropFormProject.ActiveNetwork).mIsMetric)
            {
                RemoveHCM7thBicycleRows();
                SetHCM7thBicycleRows();
            }

            try
            {
                // Passing the form as sender makes DataChanged skip the approach write and only
                // recalculate.
                DataChanged(this, null);
            }
            catch (Exception ex)
            {
                // A failed calculation is only logged, and the refresh below still runs.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "HCM7thBicycleForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }

            mHCM7thBicycleNodeForm.HCM7thBicycle.ReadBikeParameters(((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) as CoreSignal);
            PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();
            if (mHCM7thBicycleNodeForm.Visibility == Visibility.Visible)
            {
                mHCM7thBicycleNodeForm.UpdateData();
            }
        }
        /// <summary>
        /// Tells the base class which child window this form is.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM7thBicycleForm;
        }
        /// <summary>
        /// Hides SB0 and the SB buttons of every report column whose approach id is not 5, leaving
        /// the button for id 5 and any other SB buttons as they are.
        /// </summary>
        private void DoDisableUneededButtons()
        {
            ((Control)Panel1.FindName("SB0")).Visibility = Visibility.Hidden;

            for (var i = 1; i <= 9; i++)
            {
                var id = GrapHelpUnitUnit.ReportColumnApproachId(i);
                if (id != 5)
                {
                    ((Control)Panel1.FindName("SB" + GrapHelpUnitUnit.dStr(id))).Visibility = Visibility.Hidden;
                }
            }
        }

        #endregion
    }
}
