using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SynchroStudio.SimTraffic.ViewModels
{
    // One column of TParamWnd's parameter grids (used by TParamWnd and VehicleViewModel): the column's label and
    // index, and the change notice the window listens to.
    public class SimParamsViewModel : INotifyPropertyChanged
    {
        private string _label = string.Empty;

        public int ColumnId { get; set; }

        public string Label
        {
            get { return _label; }
            set { _label = value; NotifyPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged named after the calling member. Label's setter raises it on every
        /// assignment, even of an equal value; ColumnId never raises it.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
