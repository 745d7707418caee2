// The base of the studio's plain view models (reports, TIA, SimTraffic port mapping), which raise
// PropertyChanged through OnPropertyChanged.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SynchroStudio
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no argument is given, the compiler fills in the calling member's name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
