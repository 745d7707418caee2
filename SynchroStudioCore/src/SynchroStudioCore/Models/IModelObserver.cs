using System.Collections.Generic;

namespace SynchroStudioCore.Models
{
    // Unsubscribe in Dispose to avoid memory leaks
    public interface IObserveableModel
    {
        // Does not take lifetime so don't dispose
        void AddObserver(IModelObserver aObserver);

        // Does not take lifetime so don't dispose
        void RemoveObserver(IModelObserver aObserver);

        // Does not take lifetime so don't dispose
        List<IModelObserver> GetObserverList();
    }

    // You do not get lifetime of Observer so don't dispose
    public interface IModelObserver
    {
        // Models will call this whenever they change to tell the UI
        void NotifyEvent();
    }

    /// <summary>
    /// Same shape as NotifyEvent: no arguments and no result, so observers learn only that
    /// something changed, not what.
    /// </summary>
    public delegate void TObserverNotifyEvent();


}
