/*
 * Subject side of the observer pattern: it registers, unregisters and lists IModelObserver
 * instances.
 */
using System.Collections.Generic;

namespace ObserverInterfaces
{
    public interface IObserveableModel
    {
        void AddObserver(IModelObserver aObserver);

        void RemoveObserver(IModelObserver aObserver);

        List<IModelObserver> GetObserverList();
    }
}
