using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace Synchro.TripGenerationData.Helpers
{
    /// <summary>
    /// An observable collection that the service's answers are read into on a worker thread: it raises its change
    /// events on the synchronization context it was made on (the UI's), or on the caller's thread when there was none.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// The context is captured at construction, so build the collection on the UI thread.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public AsyncObservableCollection()
        {
        }

        public AsyncObservableCollection(IEnumerable<T> list) : base(list)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // With no captured context, events are raised on whatever thread made the change.
            if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
            {
                base.OnCollectionChanged(e);
            }
            else
            {
                // Send blocks the worker until the handlers have run on the context's thread, so
                // one change is fully handled before the next is raised.
                _synchronizationContext.Send(_ => base.OnCollectionChanged(e), null);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
            {
                base.OnPropertyChanged(e);
            }
            else
            {
                _synchronizationContext.Send(_ => base.OnPropertyChanged(e), null);
            }
        }
    }
}
