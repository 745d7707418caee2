/*
 * Observer contract and delegate type, each a parameterless void notification.
 */
namespace ObserverInterfaces
{
    public interface IModelObserver
    {
        void NotifyEvent();
    }

    public delegate void TObserverNotifyEvent();
}
