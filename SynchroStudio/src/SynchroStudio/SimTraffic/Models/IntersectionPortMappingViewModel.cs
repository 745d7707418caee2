/*
 * Pairs a port number with a controller interface node as a bindable mapping row, and keeps each
 * node's IsAssignedToPort flag in step with whether a row holds it. Setting Node raises change
 * notices for Node and for both visibility properties, so views bound to the mapped and unmapped
 * states switch together.
 */
using System.Windows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.SimTraffic.ViewModels;


namespace SynchroStudio.SimTraffic.Models
{
    public class IntersectionPortMappingViewModel : ViewModelBase
    {
        private int _port;

        private ControllerInterfaceNodeViewModel _node;

        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
                OnPropertyChanged("Port");
            }
        }

        public ControllerInterfaceNodeViewModel Node
        {
            get
            {
                return _node;
            }
            set
            {
                // The outgoing node is released before the new one is flagged, so reassigning the
                // same node leaves it marked as assigned because true is written last.
                if (_node != null)
                {
                    _node.IsAssignedToPort = false;
                }

                _node = value;
                OnPropertyChanged("Node");
                OnPropertyChanged("IsNodeMappedVisibility");
                OnPropertyChanged("IsNodeUnmappedVisibility");

                if (_node != null)
                {
                    _node.IsAssignedToPort = true;
                }
            }
        }

        public Visibility IsNodeMappedVisibility
        {
            get
            {
                if (Node != null)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility IsNodeUnmappedVisibility
        {
            get
            {
                if (Node == null)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }
    }
}
