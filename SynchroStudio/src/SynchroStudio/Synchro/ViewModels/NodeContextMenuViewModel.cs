// The map window's node menu (its NodePopup): the window's Delete key runs Delete; the menu's items open the selected
// node's property windows, as the window's own double-click and Enter do (SynMainFrm.DoOpenPropertyForm), or start
// moving the node.
using System.Windows;
using System.Windows.Input;
using SynchroStudio.Commands;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// Every command closes the menu before it acts, so the popup is gone by the time a property
    /// window opens or the move or delete starts.
    /// </summary>
    public class NodeContextMenuViewModel : MapContextMenuViewModel
    {
        public ICommand Lanes { get; }
        public ICommand Volumes { get; }
        public ICommand Timings { get; }
        public ICommand Phases { get; }
        public ICommand Signing { get; }
        public ICommand DetectorOptions { get; }
        public ICommand SimulationOptions { get; }
        public ICommand TimeSpace { get; }
        public ICommand Move { get; }

        /// <summary>
        /// The window commands differ only in the child-window type passed to Open; Delete fills
        /// the settable command declared by the base class.
        /// </summary>
        public NodeContextMenuViewModel(SynMapFrm parentView) : base(parentView)
        {
            Lanes = new RelayCommand(() => Open(eChildWindow.cwLane));
            Volumes = new RelayCommand(() => Open(eChildWindow.cwVolume));
            Timings = new RelayCommand(() => Open(eChildWindow.cwTiming));
            Phases = new RelayCommand(() => Open(eChildWindow.cwPhase));
            Signing = new RelayCommand(() => Open(eChildWindow.cwSigning));
            DetectorOptions = new RelayCommand(() => Open(eChildWindow.cwDetector));
            SimulationOptions = new RelayCommand(() => Open(eChildWindow.cwSimulate));
            TimeSpace = new RelayCommand(() => Open(eChildWindow.cwTimeSpace));
            Move = new RelayCommand(MoveExecute);
            Delete = new RelayCommand(DeleteExecute);
        }

        private void Open(eChildWindow aFormType)
        {
            IsMenuOpen = false;
            // Opens the chosen window for the map's currently selected node and approach.
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(aFormType, ParentView.SelectedNodeID, ParentView.mSelectedApproachId);
        }

        private void MoveExecute()
        {
            IsMenuOpen = false;
            // Reuses the map window's own click handler, passing this view model as sender and new
            // event args; DeleteExecute does the same with the delete handler.
            ParentView.MoveNodeClick(this, new RoutedEventArgs());
        }

        private void DeleteExecute()
        {
            IsMenuOpen = false;
            ParentView.mDeleteNodeButtonClick(this, new RoutedEventArgs());
        }
    }
}
