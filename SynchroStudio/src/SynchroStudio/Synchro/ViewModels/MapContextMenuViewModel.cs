// The base of the map window's context menus (LinkContextMenuViewModel, NodeContextMenuViewModel): the map
// window they act on and the menu's open state, which a command closes before it acts (the window's popups bind
// IsOpen to it).
using System.ComponentModel;
using System.Windows.Input;
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.ViewModels
{
    public class MapContextMenuViewModel : INotifyPropertyChanged
    {
        private bool _isMenuOpen;

        public MapContextMenuViewModel(SynMapFrm parentView)
        {
            ParentView = parentView;
        }

        public SynMapFrm ParentView { get; }

        // Deletes what the menu was opened on (the window's Delete key runs it).
        public ICommand Delete { get; protected set; }

        public bool IsMenuOpen
        {
            get => _isMenuOpen;
            set
            {
                // Equal values return early, so PropertyChanged fires only on a real change. This
                // keeps the popup's IsOpen binding from echoing back.
                if (_isMenuOpen == value) return;
                _isMenuOpen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsMenuOpen)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
