/*
 * Edits a phase template as a grid of movement rows and writes the chosen North/South and
 * East/West phases back to the active network. FormCreate builds the rows through SetupColumns,
 * and Show only refreshes rows that already exist, so with no rows built its loops do nothing.
 * Every row has DataChanged attached while it is in the collection, so a change to any row rebinds
 * and restyles the whole grid. On OK, Show commits the open cell edit and writes into
 * mTemplateMovementPhaseIds inside one undoable transaction.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Helpers;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;


namespace SynchroStudio.Synchro.Views
{
    public partial class TPhaseTempWnd : Window
    {
        public int PixelsPerInch = 96;

        internal TSProject project;
        /// <summary>
        /// Rows bound to PropertyGrid, indexed by the order SetupColumns builds them, so a row
        /// keeps its approach and turn until SetupColumns runs again.
        /// </summary>
        readonly ObservableCollection<PhaseTemplateViewModel> _viewModel = new ObservableCollection<PhaseTemplateViewModel>(); 

        public TPhaseTempWnd()
        {
            InitializeComponent();
        }


        public void FormCreate(Object Sender, EventArgs e)
        {
            // The project is read before SetupColumns, because every new row is given it as its
            // Project.
            project = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            PropertyGrid.Focus();

            SetupColumns();
        }

        public void FormKeyDown(Object Sender, KeyEventArgs e)
        {
            // Ctrl+Enter or F10 only commits the cell being edited; neither closes the dialog.
            switch (e.Key)
            {
                case Key.Return:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                    {
                        //Hit Ctrl Enter
                        SaveData();
                    }
                    break;
                case Key.F10:
                    
                    SaveData();
                    break;
            }
        }

        public void FormKeyPress(Object Sender, ref char Key)
        {
            // Key is passed by ref, so setting it to '\0' changes the character the caller goes on
            // to handle.
            if (Key == 21)
               Key = '\0'; 
        }

        public void RefreshViewModel()
        {
            // DataChanged calls this method, so detaching it during the notify keeps the
            // notification from re-entering DataChanged and looping.
            foreach (var phaseTemplateViewModel in _viewModel)
            {
                //removing the phase template data from the gird and property manager
                //so when we change the underlying phase template data we wont have to refresh 
                //all the data in the grid and property manager
                phaseTemplateViewModel.PropertyChanged -= DataChanged;
                // An empty property name follows the INotifyPropertyChanged convention that all of
                // the row's properties have changed.
                phaseTemplateViewModel.NotifyPropertyChanged("");
                phaseTemplateViewModel.PropertyChanged += DataChanged;
            }
        }

        private void DataChanged(Object Sender, PropertyChangedEventArgs e)
        {
            // Any change on any row rebinds the grid to the same collection, re-notifies every row
            // and restyles every cell.
            PropertyGrid.ItemsSource = _viewModel;

            RefreshViewModel();
            PropertyGrid.RefreshCellStyles();
        }

        void UpdateData()
        {
            // The event args are null here, which works because DataChanged never reads them.
            DataChanged(this, null);
        }

        /// <summary>
        /// Update the phases combobox with the lastest
        /// information from the current network
        /// </summary>
        void UpdatePhases()
        {
            foreach (var phaseTemplateViewModel in _viewModel)
            {
                phaseTemplateViewModel.UpdatePhases();
            }
        }

        void SetupColumns()
        {
            int iApproach = 0;
            int row = 0;

            // Only directions whose approach id has bit 0 clear get rows, one per turn from drLeft
            // through drRight; for example, four such directions and three turns give twelve rows.
            for (int direction = 1; direction <= 9; direction++)
            {
                iApproach = GrapHelpUnitUnit.ReportColumnApproachId(direction);
                if ((iApproach & 1) != 1)
                {
                    for (DirectionEnum turn = DirectionEnum.drLeft; turn <= DirectionEnum.drRight; turn++)
                    {
                        // Existing row objects are reused in place by index, and a new one is
                        // created only when the collection is shorter than the current row count.
                        if (_viewModel.Count <= row)
                        {
                            var viewModel = new PhaseTemplateViewModel()
                                       {
                                           Project = project,
                                           ApproachId = iApproach,
                                           Direction = turn,
                                           DirectionLabel = GrapHelpUnitUnit.MovementStr(iApproach, turn),
                                           MovementGlyphId = GrapHelpUnitUnit.BmpNumbLGSVG(iApproach, turn)
                                       };

                            // New rows are hooked to DataChanged, so a change on any row refreshes
                            // the grid.
                            viewModel.PropertyChanged += DataChanged;
                            _viewModel.Add(viewModel);
                        }
                        else
                        {
                            _viewModel[row].Project = project;
                            _viewModel[row].ApproachId = iApproach;
                            _viewModel[row].Direction = turn;
                            _viewModel[row].DirectionLabel = GrapHelpUnitUnit.MovementStr(iApproach, turn);
                            _viewModel[row].MovementGlyphId = GrapHelpUnitUnit.BmpNumbLGSVG(iApproach, turn);
                        }
                        row++;
                    }
                }
            }

            // Surplus rows are removed from the end and unhooked first, so dropped rows stop
            // raising DataChanged.
            while (_viewModel.Count > row)
            {
                _viewModel[_viewModel.Count - 1].PropertyChanged -= DataChanged;
                _viewModel.RemoveAt(_viewModel.Count - 1);
            }
        }

        void SaveData()
        {
            // With no selected cell there is no pending edit, and nothing is committed.
            if (PropertyGrid.SelectedCell != null)
                PropertyGrid.SelectedCell.CommitChanges();
        }


        public void Show() 
        {
            int phaseId;
            int opposePhaseId = 0;

            // The current project is read again, so the transaction below runs on whatever project
            // is open when the dialog is shown.
            project = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            UpdatePhases();
            UpdateData();

            ShowDialog();
            if (DialogResult == true)
            {
                // A refused license returns after the dialog has closed, before any transaction is
                // opened, so nothing is written.
                if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
                    return;

                //Save the data
                SaveData();

                // The transaction and the undo snapshot are opened before any write, and EndTrans
                // at the end closes them.
                project.BeginTrans(true);
                project.SaveForUndo(project.ActiveNetwork);

                var mvmt = SIM_MovementEnum.SIM_GreenFlashing;

                // Pass 1 writes NSPhase into index 0 and pass 2 writes EWPhase into index 1; left
                // turns use the GreenFlashing slot and all other turns use YellowRed.
                for (int nsew = 1; nsew <= 2; nsew++)
                {
                    foreach (var phaseTemplateViewModel in _viewModel)
                    {
                        phaseId = phaseTemplateViewModel.ApproachId;
                        if (phaseTemplateViewModel.Direction == DirectionEnum.drLeft)
                            mvmt = SIM_MovementEnum.SIM_GreenFlashing;
                        else
                            mvmt = SIM_MovementEnum.SIM_YellowRed;

                        if (nsew == 1)
                                // N/S Directions
                            project.ActiveNetwork.mTemplateMovementPhaseIds[0, phaseId, (int) mvmt] =
                                phaseTemplateViewModel.NSPhase;
                        else
                                // E/W Directions
                            project.ActiveNetwork.mTemplateMovementPhaseIds[1, phaseId, (int) mvmt] =
                                phaseTemplateViewModel.EWPhase;
                    }
                }

                // fill in straights
                for (phaseId = 1; phaseId <= 9; phaseId++)
                {
                    // For odd ids 1, 3, 7 and 9, the NS and EW entries are copied from the paired
                    // ids 2, 6, 4 and 8, at the movement index that mvmt was left holding by the
                    // loop above.
                    if ((phaseId & 1) != 0)
                    {
                        switch (phaseId)
                        {
                            case 1:
                                opposePhaseId = 2;
                                break;
                            case 3:
                                opposePhaseId = 6;
                                break;
                            case 7:
                                opposePhaseId = 4;
                                break;
                            case 9:
                                opposePhaseId = 8;
                                break;
                        }
                        project.ActiveNetwork.mTemplateMovementPhaseIds[0, phaseId, (int) mvmt] =
                            project.ActiveNetwork.mTemplateMovementPhaseIds[0, opposePhaseId, (int) mvmt];
                        project.ActiveNetwork.mTemplateMovementPhaseIds[1, phaseId, (int) mvmt] =
                            project.ActiveNetwork.mTemplateMovementPhaseIds[1, opposePhaseId, (int) mvmt];
                    }
                }

                var network = project.ActiveNetwork;
                // The PHASES change is flagged before EndTrans, so it is recorded as part of this
                // transaction.
                network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> {NetworkChangeEnumsSetEnum.PHASES});
                project.ActiveNetwork.EndTrans();
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult ends ShowDialog in Show, which then takes its save path.
            DialogResult = true;
            Close();
        }

    }
}
