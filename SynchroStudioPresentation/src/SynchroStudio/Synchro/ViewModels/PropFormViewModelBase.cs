// The base of the property-grid column view models (PropFormViewModel, PropFormGroupViewModel and the windows' own
// ones). A column view model holds a presenter (the SynchroStudioPresentation logic that reads and edits the network) and an event
// handler (the grid's enable/disable rules); the grid binds to the view model, which tells it of changes through
// PropertyChanged.
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using System.ComponentModel;

namespace SynchroStudio.Synchro.ViewModels
{
    public class PropFormViewModelBase : IInvokeNotifyPropertyChanged
    {
        protected PropFormPresenterBase _presenter;
        protected PropFormEventHandlerBase _eventHandler;
        private SynProject _project;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The project whose active network the column edits; setting it points the presenter at that network.
        /// </summary>
        public SynProject Project
        {
            get => _project;
            // The presenter is pointed at the network only here, so it must exist before Project
            // is set. A null project, or an active network that is not a SynNetwork, leaves it
            // with a null network.
            set
            {
                _project = value;
                if (_presenter != null)
                {
                    _presenter.Network = value?.ActiveNetwork as SynNetwork;
                }
            }
        }

        /// <summary>Writes one cell of the column as one undo step (PropFormPresenterBase.EditCell).</summary>
        public void EditCell(System.Action write)
        {
            if (_presenter != null)
            {
                _presenter.EditCell(write);
            }
            else
            {
                write();
            }
        }

        /// <summary>
        /// The default empty name tells bindings that every property changed.
        /// </summary>
        public virtual void NotifyPropertyChanged(string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
