/*
 * An ObservableCollection that relays property changes of its items. Each added item is hooked to
 * Item_PropertyChanged and each removed item is unhooked, and the change is raised again as
 * ItemPropertyChanged with the item as sender. ClearItems unhooks every current item itself,
 * because a clear is reported as a reset that carries no old items.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class ObservableItemCollection<T> : ObservableCollection<T>
        where T : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler ItemPropertyChanged;
        public ObservableItemCollection()
        {
            CollectionChanged += ObservableItemCollection_CollectionChanged;
        }

        /// <summary>
        /// A Replace carries both lists, so the outgoing item is unhooked and the incoming one
        /// hooked. A Move lists the same item in both, so it ends with exactly one subscription.
        /// </summary>
        private void ObservableItemCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (var oldItem in e.OldItems)
                    ((INotifyPropertyChanged)oldItem).PropertyChanged -= Item_PropertyChanged;
            if (e.NewItems != null)
                foreach (var newItem in e.NewItems)
                    ((INotifyPropertyChanged)newItem).PropertyChanged += Item_PropertyChanged;
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                var oldItem = (INotifyPropertyChanged)item;
                if (oldItem != null)
                {
                    oldItem.PropertyChanged -= Item_PropertyChanged;
                }
            }

            base.ClearItems();
        }

        /// <summary>
        /// Unhooks the current items without removing them or detaching the CollectionChanged
        /// handler, so items added afterwards are still hooked.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in this)
            {
                var oldItem = (INotifyPropertyChanged) item;
                if (oldItem != null)
                {
                    oldItem.PropertyChanged -= Item_PropertyChanged;
                }
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnItemPropertyChanged(sender, e);
        }

        protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(sender, e);
        }
    }
}
