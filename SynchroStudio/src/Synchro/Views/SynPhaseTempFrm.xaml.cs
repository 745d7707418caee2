/*
 * Edits a template that assigns phases to approach movements, as a grid with one row per approach
 * and direction, each row holding a phase for each of the two directions of travel. SetupColumns
 * builds the rows only for approach ids with the low bit clear. Show refreshes the rows and opens
 * the dialog modally. On OK it commits the pending cell edit and writes the row phases into the
 * active network's template array inside an undo transaction. It then copies the values of some
 * even approaches onto the odd ones and flags the network settings as changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows;

using System.Windows.Input;

using DevExpress.Xpf.Editors.Helpers;

using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;

using SynchroStudio.Common.UI.Controls;

using SynchroStudio.Synchro.ViewModels;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynPhaseTempFrm.xaml
    /// </summary>
    public partial class SynPhaseTempFrm : Window
    {
        internal SynProject project;
        /// <summary>
        /// The grid rows; each row is subscribed to DataChanged for as long as it is in the
        /// collection.
        /// </summary>
        private readonly ObservableCollection<PhaseTemplateViewModel> _viewModel =
            new ObservableCollection<PhaseTemplateViewModel>();

        public int PixelsPerInch = 96;

        public SynPhaseTempFrm()
        {
            InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            // The project must be set before SetupColumns, because each row it builds copies this
            // reference.
            project = (SynProject)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyGrid.Focus();
            SetupColumns();
        }

        public void FormKeyDown(object Sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F10:
                // F10 or Ctrl+Enter commits the cell being edited without closing the dialog.
                case Key.Return when (Keyboard.Modifiers & ModifierKeys.Control) != 0:
                    SaveData();
                    break;
            }
        }

        public void FormKeyPress(object Sender, ref char Key)
        {
            // This character code is swallowed by replacing it with the null character.
            if (Key == (char)21) Key = '\0';
        }

        public void RefreshViewModel()
        {
            foreach (var item in _viewModel)
            {
                // The handler is detached around the notification because DataChanged calls back
                // into this method, which would otherwise recurse without end; an empty property
                // name signals that all properties changed.
                item.PropertyChanged -= DataChanged;
                item.NotifyPropertyChanged("");
                item.PropertyChanged += DataChanged;
            }
        }

        private void DataChanged(object Sender, PropertyChangedEventArgs e)
        {
            // Resetting ItemsSource and refreshing the cell styles makes the grid redraw every row
            // after any one of them changes.
            PropertyGrid.ItemsSource = _viewModel;
            RefreshViewModel();
            PropertyGrid.RefreshCellStyles();
        }

        private void UpdateData()
        {
            // Passes null event args, which DataChanged never reads.
            DataChanged(this, null);
        }

        private void UpdatePhases()
        {
            foreach (var item in _viewModel)
            {
                item.UpdatePhases();
            }
        }

        /// <summary>
        /// Existing rows are reused in order and overwritten, new rows are added only when the
        /// collection is too short, and leftover rows are trimmed. For example, if 8 rows existed
        /// and 6 are now needed, rows 0 to 5 are updated and the last 2 are removed.
        /// </summary>
        private void SetupColumns()
        {
            int MvmntContents;
            int firstRow = 0;
            for (int i = 1; i <= 9; i++)
            {
                MvmntContents = GrapHelpUnitUnit.ReportColumnApproachId(i);

                // Only approach ids with the low bit clear get rows.
                if ((MvmntContents & 1) != 1)
                {
                    for (DirectionEnum j = DirectionEnum.LN_LEFT_TURN; j <= DirectionEnum.LN_THRU; ++j)
                    {
                        if (_viewModel.Count <= firstRow)
                        {
                            PhaseTemplateViewModel row = new PhaseTemplateViewModel
                            {
                                Project = project,
                                ApproachId = MvmntContents,
                                Direction = j,
                                DirectionLabel = GrapHelpUnitUnit.MovementStr(MvmntContents, j),
                                MovementGlyphId = GrapHelpUnitUnit.BmpNumbLGSVG(MvmntContents, j)
                            };

                            row.PropertyChanged += DataChanged;

                            _viewModel.Add(row);
                        }
                        else
                        {
                            _viewModel[firstRow].Project = project;
                            _viewModel[firstRow].ApproachId = MvmntContents;
                            _viewModel[firstRow].Direction = j;
                            _viewModel[firstRow].DirectionLabel = GrapHelpUnitUnit.MovementStr(MvmntContents, j);
                            _viewModel[firstRow].MovementGlyphId = GrapHelpUnitUnit.BmpNumbLGSVG(MvmntContents, j);
                        }

                        firstRow++;
                    }
                }
            }

            while (_viewModel.Count > firstRow)
            {
                // The handler is detached before removal so a dropped row no longer refreshes the
                // grid.
                _viewModel[_viewModel.Count - 1].PropertyChanged -= DataChanged;
                _viewModel.RemoveAt(_viewModel.Count - 1);
            }
        }

        private void SaveData()
        {
            if (PropertyGrid.SelectedCell != null)
            {
                // Commits an edit still open in a cell, so the typed value reaches the row before
                // the rows are read.
                PropertyGrid.SelectedCell.CommitChanges();
            }
        }

        public void Show()
        {
            int movementContents;
            int ix = 0;
            project = (SynProject)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject;
            // Rows reload their phases and the grid is refreshed before the dialog opens, so it
            // shows the network's current template.
            UpdatePhases();
            UpdateData();

            ShowDialog();

            if (DialogResult.GetValueOrDefault())
            {
                if (!SynchroStudio.Common.SupportClasses.CommonLicensingUnit.NotAllowedForVersionMessage(true))
                {
                    SIM_MovementEnum k; // movement type

                    SaveData();
                    
                    // The transaction and undo snapshot are taken before the template array is
                    // changed, so the whole edit can be undone as one step.
                    project.BeginTrans(true);
                    project.SaveForUndo(project.ActiveNetwork);

                    k = SIM_MovementEnum.SIM_THRU_MOVEMENT;
                    // Pass 1 writes each row's NSPhase into layer 0 and pass 2 writes its EWPhase
                    // into layer 1; a through row uses the thru slot and every other direction
                    // uses the left slot.
                    for (int direction = 1; direction <= 2; direction++)
                    {
                        foreach (var row in this._viewModel)
                        {
                            movementContents = row.ApproachId;

                            if (row.Direction == DirectionEnum.LN_THRU)
                            {
                                k = SIM_MovementEnum.SIM_THRU_MOVEMENT;
                            }
                            else
                            {
                                k = SIM_MovementEnum.SIM_LEFT_MOVEMENT;
                            }

                            if (direction == 1)
                                project.ActiveNetwork.mTemplateMovementPhaseIds[0,
                                    movementContents, (int) k] = row.NSPhase;
                            else
                                project.ActiveNetwork.mTemplateMovementPhaseIds[1,
                                    movementContents, (int) k] = row.EWPhase;
                        }
                    }

                    // Odd approaches take the values of an even approach: 1 from 2, 3 from 6, 7
                    // from 4 and 9 from 8. For 5 no case matches, so ix keeps 6 from the pass for
                    // 3 and approach 5 copies approach 6.
                    for (movementContents = 1; movementContents <= 9; movementContents++)
                    {
                        if ((movementContents & 1) != 0)
                        {
                            switch (movementContents)
                            {
                                case 1: ix = 2; break;
                                case 3: ix = 6; break;
                                case 7: ix = 4; break;
                                case 9: ix = 8; break;
                            }

                            // Both layers are copied for every movement kind from left through
                            // thru.
                            for (k = SIM_MovementEnum.SIM_LEFT_MOVEMENT; k <= SIM_MovementEnum.SIM_THRU_MOVEMENT; k++)
                            {
                                project.ActiveNetwork.mTemplateMovementPhaseIds[0,
                                    movementContents, (int) k] =
                                    project.ActiveNetwork.mTemplateMovementPhaseIds[0, ix,
                                        (int) k];

                                project.ActiveNetwork.mTemplateMovementPhaseIds[1,
                                    movementContents, (int) k] =
                                    project.ActiveNetwork.mTemplateMovementPhaseIds[1, ix,
                                        (int) k];
                            }
                        }
                    }

                    SynNetwork net = project.ActiveNetwork;

                    {
                        SetOf<NetworkChangeEnumsSetEnum> net_changes;

                        net_changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        // Marks the network settings as changed so this change is recorded along
                        // with the network's other current changes.
                        net_changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        net.AddToNetworkCurChanges(net_changes);
                    }

                    // Closes the transaction opened above, with no extra flags.
                    project.ActiveNetwork.EndTrans(default(SetOf<EFlagsEnum>));


                }
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true is what makes Show apply the template after ShowDialog
            // returns.
            DialogResult = true;
            Close();
        }
    }
}
