/*
 * Shows and edits HCM 2010 bicycle-lane data for a signalized node, with one grid column for each
 * approach the node has. FormCreate builds the grid view model, inserts four unit-dependent rows
 * and creates the child node form. SetNodeApproachProject binds the columns, and every column
 * shares the node form's HCM2010Bicycle object. An edit reaches DataChanged, which writes that
 * approach's bike-lane values inside an undoable transaction and then recalculates through the
 * shared object. UpdateData rebuilds the rows when the network's metric setting has changed, then
 * reloads and refreshes both forms.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public partial class HCM2010BicycleForm : PropertyForm
    {
        /// <summary>
        /// Positions in PropertyGrid.Rows where the code-built rows go. Rows are inserted in
        /// ascending order, so each index is the row's final position. Slot 4 keeps the row that
        /// was at index 3 before the cross-street row was inserted.
        /// </summary>
        public const int HCM2010RowCrossStreetWidthIndex = 3;

        public const int HCM2010RowThroughLaneWidthIndex = 5;
        public const int HCM2010RowBicycleLaneWidthIndex = 6;
        public const int HCM2010RowPavedShoulderWidthIndex = 7;

        public HCM2010BicycleNodeForm mHCM2010BicycleNodeForm;
        /// <summary>
        /// Unit setting the current rows were built for. UpdateData compares it with the network's
        /// setting to decide whether the rows must be rebuilt.
        /// </summary>
        internal bool mIsMetric;

        /// <summary>
        /// Rows inserted by code rather than XAML, kept so RemoveHCM2010BicycleRows can take them
        /// out before they are rebuilt with other unit labels.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        public HCM2010BicycleForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: PropFormProject must be set before SetHCM2010BicycleRows, which
        /// reads ActiveNetwork. A node id of 0 makes SaveData do nothing until a node is assigned.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            PropertyFormViewModel = new SynchroGridPropViewModel<HCM2010BicycleViewModel, PropFormGroupViewModel>(this, DataChanged);
            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            PropFormNodeId = 0;
            PropFormApproachId = 0;
            SetupGrid(PropertyGrid, false);
            SetHCM2010BicycleRows();

            // The node form is created last, but SetNodeApproachProject, SaveData and UpdateData
            // all use it, so FormCreate must run before any of them.
            mHCM2010BicycleNodeForm = new HCM2010BicycleNodeForm();
            mHCM2010BicycleNodeForm.SetOwnerForm(this, ChildFormContainer);
            mHCM2010BicycleNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
            mHCM2010BicycleNodeForm.Focus();
            mHCM2010BicycleNodeForm.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Saves pending edits whenever the grid is entered.
        /// </summary>
        public void PropEnterGrid(object Sender)
        {
            SaveData();
        }

        public void SetHCM2010BicycleRows()
        {
            string UOMDescLong; string UOMDecLong;
            int decimalPlaces;

            // Records the unit setting so UpdateData can later tell whether the labels are out of
            // date.
            mIsMetric = PropFormProject.ActiveNetwork.mIsMetric;

            // Metric rows show meters to 2 decimal places; imperial rows show feet to 1 decimal
            // place.
            if (mIsMetric)
            {
                UOMDescLong = " (meters)";
                UOMDecLong = " (m)";
                decimalPlaces = 2;
            }
            else
            {
                UOMDescLong = " (feet)";
                UOMDecLong = " (ft)";
                decimalPlaces = 1;
            }
            SynchroGridRow newRow;

            //Width Of The Cross Street
            newRow = new OverridableSynchroGridRow()
            {
                FieldName = "CrossStreetWidth",
                MinValue = 0,
                MaxValue = 9000,
                DecimalPlaces = decimalPlaces,
                RowLabel = "Cross Street Width" + UOMDecLong,
                RowTooltip = "Editable: Curb to Curb Width of the Cross Street" + UOMDescLong,
                Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };
            // Inserted first at the lowest index, so the later inserts at 5, 6 and 7 land after
            // it.
            PropertyGrid.Rows.Insert(HCM2010RowCrossStreetWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);

            //Lane Width Through
            newRow = new DecimalSynchroGridRow()
            {
                FieldName = "ThroughLaneWidth",
                IsReadOnly = true,
                MinValue = 0,
                MaxValue = 1000,
                DecimalPlaces = decimalPlaces,
                RowLabel = "Through Lane Width" + UOMDecLong,
                RowTooltip = "Read-only: Width of the Outside Through Lane" + UOMDescLong,
                Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };
            // The through lane width is read-only here and is shown only for reference.
            PropertyGrid.Rows.Insert(HCM2010RowThroughLaneWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);

            //Width of The Bicycle Lane
            newRow = new DecimalSynchroGridRow()
            {
                FieldName = "BicycleLaneWidth",
                MinValue = 0,
                MaxValue = 255,
                DecimalPlaces = decimalPlaces,
                RowLabel = "Bicycle Lane Width" + UOMDecLong,
                RowTooltip = "Editable: Width of the Bicycle Lane, 0.0 If Bicycle Lane Not Provided" + UOMDescLong
            };
            PropertyGrid.Rows.Insert(HCM2010RowBicycleLaneWidthIndex, newRow);  //Right After the HCM2010RowThroughLaneWidthIndex
            _codeCreatedRows.Add(newRow);

            //Width Of The Paved Outside Shoulder
            newRow = new DecimalSynchroGridRow()
            {
                FieldName = "PavedShoulderWidth",
                MinValue = 0,
                MaxValue = 255,
                DecimalPlaces = decimalPlaces,
                RowLabel = "Paved Shoulder Width" + UOMDecLong,
                RowTooltip = "Editable: Width of Paved Outside Shoulder" + UOMDescLong
            };
            PropertyGrid.Rows.Insert(HCM2010RowPavedShoulderWidthIndex, newRow);
            _codeCreatedRows.Add(newRow);
        }

        private void RemoveHCM2010BicycleRows()
        {
            // Event handlers are cleared before each row leaves the grid. The list is then emptied
            // so the next SetHCM2010BicycleRows call starts fresh.
            foreach (var row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Selects all the text of the clicked text box, so typing replaces the whole value.
        /// </summary>
        public void EditsMouseDown(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var localSender = Sender as System.Windows.Controls.TextBox;
            localSender.SelectionStart = 0;
            localSender.SelectionLength = localSender.Text.Length;
        }

        /// <summary>
        /// Left empty and without a base call, so the base key-up handling does not run for this
        /// form.
        /// </summary>
        protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
        }

        public void SB4Click(object Sender, System.Windows.RoutedEventArgs e)
        {
            var localSender = Sender as System.Windows.Controls.Control;
            // The direction comes from the third character of the control's name; a button named
            // SB4 passes "4" to GrapHelpUnitUnit.dVal.
            int tDir = GrapHelpUnitUnit.dVal(localSender.Name[2].ToString());
            GotoD(tDir);
        }

        public void CloseBoxClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            // Closing the form switches the main window back to the map view.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// The vehicle and pedestrian tabs switch to the matching HCM 2010 form; this form itself
        /// is the bicycle mode.
        /// </summary>
        public void HCM2010ModeTabControlChange(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender == VehicleModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.cwHCM2010VehicleForm);
            }
            else if (sender == PedestrianModeTab)
            {
                SynMainFrmModel.frmSynchroMain.DoShowPropForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.cwHCM2010PedForm);
            }
        }

        /// <summary>
        /// Both of the other mode tabs are unchecked whenever this form's visibility changes.
        /// </summary>
        public void FormShow(object Sender, DependencyPropertyChangedEventArgs e)
        {
            VehicleModeTab.IsChecked = false;
            PedestrianModeTab.IsChecked = false;
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
        {
            string strValue = String.Empty;
            int approachId = 0;
            int innerColumnIndex = 0;

            int hackNodeId = node_id;
            // The node form is given the node id before the columns are bound to its
            // HCM2010Bicycle object.
            mHCM2010BicycleNodeForm.SetPropFormNodeId(hackNodeId);

            // Report columns 1 to 9 are scanned, and only approaches that exist get a column,
            // packed from column 0. For example, if only the approaches for k=2 and k=5 exist,
            // they become columns 0 and 1, and innerColumnIndex ends at 2, which tells
            // RemoveUnusedColumns where to cut.
            for (int k = 1; k <= 9; k++)
            {
                approachId = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.ReportColumnApproachId(k);
                if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(node_id)?.GetApproach(approachId) != null)
                {
                    // Approach ids are 1-based, as the label lookup at approachId - 1 shows. Each
                    // column view model gets the same shared HCM2010Bicycle object.
                    PropertyFormViewModel.SetupColumn(innerColumnIndex, PropFormProject.ActiveNetwork.NetNode(node_id),
                        approachId, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_NONE,
                        SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1], -1);
                    (PropertyFormViewModel.ItemsSource[innerColumnIndex] as HCM2010BicycleViewModel).HCM2010Bicycle = mHCM2010BicycleNodeForm.HCM2010Bicycle;
                    innerColumnIndex++;
                }
            }

            //Remove unused columns
            PropertyFormViewModel.RemoveUnusedColumns(innerColumnIndex, 0);

            base.SetNodeApproachProject(node_id, approach_id, project);

            DoDisableUneededButtons();

            // Only a signal node goes on to load its bike parameters and refresh the node form,
            // then this form. Every path returns an empty string.
            if (PropFormNodeId > 0)
            {
                if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal)
                {
                    CoreSignal node = (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
                     
                    mHCM2010BicycleNodeForm.SetLocalI(PropFormNodeId);

                    mHCM2010BicycleNodeForm.HCM2010Bicycle.ReadBikeParameters(node);
                    mHCM2010BicycleNodeForm.UpdateData();

                    UpdateData();
                }
                else
                {
                    return strValue;
                }
            }
            else
            {
                return strValue;
            }
            return strValue;
        }

        /// <summary>
        /// Does nothing until a node is assigned. The node form is saved only while it is visible.
        /// </summary>
        public override void SaveData()
        {
            if (PropFormNodeId == 0)
            {
                return;
            }
            base.SaveData();

            if (mHCM2010BicycleNodeForm.Visibility == Visibility.Visible)
            {
                mHCM2010BicycleNodeForm.SaveData();
            }
        }

        /// <summary>
        /// Ctrl+Enter saves and stops further handling. A plain Enter is passed on as Tab so the
        /// base handler moves to the next field. F9 moves focus between the grid and the node
        /// form's sheet.
        /// </summary>
        public override void FormKeyDown(object Sender, KeyEventArgs e)
        {
            Key key = e.Key;

            switch (e.Key)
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
                        break;
                    }
                case Key.F9:
                    {
                        if (PropertyGrid.IsFocused)
                        {
                            if (mHCM2010BicycleNodeForm.Visibility == Visibility.Visible)
                            {
                                mHCM2010BicycleNodeForm.GetPropSheet().Focus();
                            }
                        }
                        else
                        {
                            PropertyGrid.Focus();
                        }

                        break;
                    }
            }

            // A new KeyEventArgs is built so the possibly replaced key reaches the base handler.
            base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
        }

        /// <summary>
        /// When a cell changes, the sender is that column's view model. UpdateData passes the form
        /// itself, so currentVM is null and only the recalculation at the end runs.
        /// </summary>
        public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            HCM2010BicycleViewModel currentVM = sender as HCM2010BicycleViewModel;

            //for test node
            var node = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
            // A missing node or one that is not a signal leaves everything unchanged.
            if (node == null) { return; }

            if (!(((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal)) { return; }
            CoreSignal gNode = (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);

            if (currentVM != null)
            {
                var link = gNode.GetApproach(currentVM.ApproachId);
                if (link == null) { return; }

                // The undo snapshot is taken inside the transaction before the write. The bicycle
                // change flag is recorded before EndTrans commits it.
                PropFormProject.ActiveNetwork.BeginTrans(true);
                gNode.SaveForUndo();
                currentVM.HCM2010Bicycle.WriteBikeLaneParameters(link);
                var changes = new SetOf<SynchroStudioCore.Common.SupportClasses.ChangeEnumsSetEnum>();
                changes.Add(SynchroStudioCore.Common.SupportClasses.ChangeEnumsSetEnum.NODE_CHANGE_BICYCLE);
                gNode.AddToNodeCurrentChanges(changes);

                PropFormProject.ActiveNetwork.EndTrans(new SetOf<SynchroStudioCore.Common.SupportClasses.EFlagsEnum>());

                // The integrity check runs after the transaction has closed, on the updated
                // network.
                SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
            }

            // The node is fetched again, and a node id of 0 or a node that is not a signal skips
            // the recalculation.
            if (PropFormNodeId > 0)
            {
                if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal)
                {
                    gNode = (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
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

            // The recalculation uses the node form's HCM2010Bicycle object, which every column
            // view model shares.
            mHCM2010BicycleNodeForm.HCM2010Bicycle.CalculateHCMBicycle(gNode);
        }

        public override void UpdateData()
        {
            // If the project's units changed since the rows were built, the rows are removed and
            // rebuilt with the new labels and decimal places.
            if (mIsMetric != PropFormProject.ActiveNetwork.mIsMetric)
            {
                RemoveHCM2010BicycleRows();
                SetHCM2010BicycleRows();
            }

            // Exceptions from the recalculation are only logged, so the refresh below still runs.
            try
            {
                DataChanged(this, null);
            }
            catch (Exception ex)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(
                    SynchroDesktopSession.ProjectModel, ex.Message,
                    "HCM2010BicycleForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
            }

            // The parameters are read again after the recalculation. The "as" cast yields null
            // when the node is not a signal.
            mHCM2010BicycleNodeForm.HCM2010Bicycle.ReadBikeParameters(PropFormProject.ActiveNetwork.NetNode(PropFormNodeId) as SynchroStudioCore.Models.V12.Core.CoreSignal);

            // The grid is re-bound to the view model's sources before the refresh so the new
            // column set is shown.
            PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;

            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();

            if (mHCM2010BicycleNodeForm.Visibility == Visibility.Visible)
            {
                mHCM2010BicycleNodeForm.UpdateData();
            }
        }

        /// <summary>
        /// Identifies this form to the main window as the HCM 2010 bicycle form.
        /// </summary>
        protected override SynchroStudioCore.Common.SupportClasses.eChildWindow PropFormType()
        {
            return SynchroStudioCore.Common.SupportClasses.eChildWindow.cwHCM2010BicycleForm;
        }

        /// <summary>
        /// Hides SB0 and the SB button for each approach id reached through report columns 1 to 9,
        /// except approach 5.
        /// </summary>
        private void DoDisableUneededButtons()
        {
            (Panel1.FindName("SB0") as System.Windows.Controls.Control).Visibility = Visibility.Hidden; //Bad duplicate name, so can't use generic approach

            int approachId;
            for (int k = 1; k <= 9; k++)
            {
                approachId = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.ReportColumnApproachId(k);
                if (approachId != 5)  //Leave WestBound on
                {
                    (Panel1.FindName("SB" + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(approachId)) as System.Windows.Controls.Control).Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
