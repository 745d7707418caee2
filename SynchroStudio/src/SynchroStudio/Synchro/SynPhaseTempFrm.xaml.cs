/*
 * Edits a phase assignment for each turning movement of the even-numbered approaches, with one
 * value for an NS template and one for an EW template, and writes it into the current network.
 * SetupColumns builds or reuses one PhaseTemplateViewModel row per approach and direction, and
 * wires each row to DataChanged so that any edit rebinds the grid and re-notifies every row. Show
 * takes the global current network, refreshes the rows and runs the window modally. Only after OK
 * sets DialogResult does it commit the open cell edit and store the phases inside an undoable
 * network transaction.
 */
using AdditionalClasses;
using CommonConstants;
using GrapHelpUnit;
using SynNetworkSUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SynPhaseTempFrm
{
    public partial class TPhaseTempWnd
    {
        /// <summary>
        /// Network being edited. It is reassigned from the global current network in both
        /// FormCreate and Show, so Show writes to the network that is current when it opens.
        /// </summary>
        internal TSNetwork net;
        /// <summary>
        /// Holds one row per approach and movement, built by SetupColumns. Every row kept here has
        /// DataChanged attached, and rows removed from the end are detached first.
        /// </summary>
        private ObservableCollection<PhaseTemplateViewModel> _viewModel = new ObservableCollection<PhaseTemplateViewModel>();
        public int PixelsPerInch = 96;

        public TPhaseTempWnd()
        {
            InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            net = (TSNetwork)CommonConstantsUnit.gCurrentNet;
            PropertyGrid.Focus();
            // Rows are built once, when the form is created; Show refreshes them but does not
            // rebuild them.
            SetupColumns();
        }

        public void FormKeyDown(object Sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F10, or Enter with Control held, commits the cell being edited without closing
                // the dialog.
                case Key.F10:
                    SaveData();
                    break;
                case Key.Enter:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                    {
                        SaveData();
                    }
                    break;
            }
        }

        public void FormKeyPress(object Sender, ref char Key)
        {
            // Character code 21 is swallowed by clearing the key, so no control receives it.
            if (Key == 21)
            {
                Key = '\0';
                return;
            }
        }

        public void RefreshViewModel()
        {
            foreach (PhaseTemplateViewModel templateViewModel in _viewModel)
            {
                // DataChanged is detached while the row raises its notification, because
                // DataChanged calls back into this method and would otherwise recurse without end.
                templateViewModel.PropertyChanged -= DataChanged;
                templateViewModel.NotifyPropertyChanged();
                templateViewModel.PropertyChanged += DataChanged;
            }
        }
        
        private void DataChanged(object Sender, PropertyChangedEventArgs e)
        {
            // Reassigns the same collection as the grid source, then re-notifies every row and
            // restyles the cells, so an edit to one row refreshes all rows.
            PropertyGrid.ItemsSource = _viewModel;
            RefreshViewModel();
            PropertyGrid.RefreshCellStyles();
        }

        private void UpdateData()
        {
            // Null event args are acceptable here because DataChanged ignores both arguments.
            DataChanged(this, null);
        }

        private void UpdatePhases()
        {
            foreach (PhaseTemplateViewModel templateViewModel in _viewModel)
            {
                templateViewModel.UpdatePhases();
            }
        }

        private void SetupColumns()
        {
            DirectionEnum direction = DirectionEnum.LN_NONE;
            int approachId = 0;
            int approach = 0;
            // row counts the rows filled so far and doubles as the index into _viewModel, so
            // existing rows are reused in order before new ones are added.
            int row = 0;
            row = 0;
            approach = 1;
            for (; approach <= 9; approach++)
            {
                approachId = GrapHelpUnitUnit.ReportColumnApproachId(approach);
                // Only approaches whose report id is even get rows; for example, ids 2, 4, 6 and 8
                // pass and odd ids are skipped.
                if ((approachId & 1) != 1)
                {
                    direction = DirectionEnum.LN_LEFT_TURN;
                    // Directions run from left turn up to enum value 4, giving one row per
                    // movement of the approach.
                    for (; (byte)direction <= 4; direction = (DirectionEnum)((byte)direction + 1))
                    {
                        if (_viewModel.Count <= row)
                        {
                            var viewModel = new PhaseTemplateViewModel
                            {
                                Network = net,
                                ApproachId = approachId,
                                Direction = direction,
                                DirectionLabel = GrapHelpUnitUnit.MovementStr(approachId, direction),
                                MovementGlyphId = GrapHelpUnitUnit.BmpNumbLGSVG(approachId, direction)
                            };
                            viewModel.PropertyChanged += DataChanged;
                            _viewModel.Add(viewModel);
                        }
                        else
                        {
                            _viewModel[row].Network = net;
                            _viewModel[row].ApproachId = approachId;
                            _viewModel[row].Direction = direction;
                            _viewModel[row].DirectionLabel = GrapHelpUnitUnit.MovementStr(approachId, direction);
                            _viewModel[row].MovementGlyphId = GrapHelpUnitUnit.BmpNumbLGSVG(approachId, direction);
                        }
                        row++;
                    }
                }
            }

            // Trims rows left over from an earlier, longer layout, detaching their handler so
            // removed rows no longer refresh the grid.
            while (_viewModel.Count > row)
            {
                _viewModel[_viewModel.Count - 1].PropertyChanged -= DataChanged;
                _viewModel.RemoveAt(_viewModel.Count - 1);
            }
        }

        private void SaveData()
        {
            // Commits an edit still open in the grid so its value reaches the view model before it
            // is read.
            if (PropertyGrid.SelectedCell != null)
                PropertyGrid.SelectedCell.CommitChanges();
        }

        /// <summary>
        /// Hides the base Show and runs the window modally. Network data is written only when the
        /// dialog returns true and the version check lets editing proceed.
        /// </summary>
        public new void Show()
        {
            int phaseNum;
            int approachId;
            int n;
            SIM_MovementEnum SIM_Movement = SIM_MovementEnum.SIM_LEFT_MOVEMENT;

            net = (TSNetwork)CommonConstantsUnit.gCurrentNet;

            // Rows reload their phases before UpdateData redraws the grid, so the dialog opens
            // with current values.
            UpdatePhases();
            UpdateData();

            ShowDialog();

            n = 0;
            if (DialogResult == true)
            {
                if (!NetworkUnitUnit.NotAllowedForVersionMessage(true))
                {
                    SaveData();

                    // The transaction and undo snapshot are taken before any template entry
                    // changes, so a single undo restores all of them.
                    net.BeginTrans(true);
                    (net.project as TSProject).SaveForUndo(net);

                    SIM_Movement = SIM_MovementEnum.SIM_LEFT_MOVEMENT;
                    // Pass 1 writes each row's NSPhase into template 0, and pass 2 writes its
                    // EWPhase into template 1. Rows whose direction is not left turn all map to
                    // the through slot, so for one approach the last such row in list order wins.
                    for (phaseNum = 1; phaseNum <= 2; phaseNum++)
                    {
                        foreach (PhaseTemplateViewModel templateViewModel in _viewModel)
                        {
                            approachId = templateViewModel.ApproachId;

                            if (templateViewModel.Direction == DirectionEnum.LN_LEFT_TURN)
                            {
                                SIM_Movement = SIM_MovementEnum.SIM_LEFT_MOVEMENT;
                            }
                            else
                            {
                                SIM_Movement = SIM_MovementEnum.SIM_THRU_MOVEMENT;
                            }

                            if (phaseNum == 1)
                            {
                                net.mTemplateMovementPhaseIds[0, approachId, (int)SIM_Movement] = templateViewModel.NSPhase;
                            }
                            else
                            {
                                net.mTemplateMovementPhaseIds[1, approachId, (int)SIM_Movement] = templateViewModel.EWPhase;
                            }
                        }
                    }

                    // Odd approaches have no rows of their own. Approaches 1, 3, 7 and 9 copy the
                    // left and through phases of both templates from approaches 2, 6, 4 and 8.
                    approachId = 1;
                    for (; approachId <= 9; approachId++)
                    {
                        if ((approachId & 1) != 0)
                        {
                            switch (approachId)
                            {
                                case 1:
                                    n = 2;
                                    break;
                                case 3:
                                    n = 6;
                                    break;
                                case 7:
                                    n = 4;
                                    break;
                                case 9:
                                    n = 8;
                                    break;
                            }

                            net.mTemplateMovementPhaseIds[0, approachId, (int)SIM_MovementEnum.SIM_LEFT_MOVEMENT] = net.mTemplateMovementPhaseIds[0, n, (int)SIM_MovementEnum.SIM_LEFT_MOVEMENT];
                            net.mTemplateMovementPhaseIds[1, approachId, (int)SIM_MovementEnum.SIM_LEFT_MOVEMENT] = net.mTemplateMovementPhaseIds[1, n, (int)SIM_MovementEnum.SIM_LEFT_MOVEMENT];
                            net.mTemplateMovementPhaseIds[0, approachId, (int)SIM_MovementEnum.SIM_THRU_MOVEMENT] = net.mTemplateMovementPhaseIds[0, n, (int)SIM_MovementEnum.SIM_THRU_MOVEMENT];
                            net.mTemplateMovementPhaseIds[1, approachId, (int)SIM_MovementEnum.SIM_THRU_MOVEMENT] = net.mTemplateMovementPhaseIds[1, n, (int)SIM_MovementEnum.SIM_THRU_MOVEMENT];
                        }
                    }

                    // Marks the network settings as changed before EndTrans closes the
                    // transaction.
                    var changes = new SetOf<NetworkChangeEnumsSetEnum>();
                    changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                    net.AddToNetworkCurChanges(changes);

                    net.EndTrans(new SetOf<EFlagsEnum>());
                }
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog in Show return true, which triggers the save.
            DialogResult = true;
            Close();
        }
    }
}
