using System.ComponentModel;

namespace SynchroStudioPresentation
{
    /// <summary>
    /// Synchro20Studio interface class to invoke the property changed event handler
    /// </summary>
    public interface IInvokeNotifyPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// Lets outside callers raise PropertyChanged, which only the declaring class can invoke.
        /// </summary>
        void NotifyPropertyChanged(string propertyName = "");
    }
}
