using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

namespace GarreRex.API.Services.Helpers
{
    /// <summary>
    /// Also raises CollectionChanged when a property of an item changes, not only when items are
    /// added or removed.
    /// </summary>
    public sealed class RealObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public RealObservableCollection()
        {
            // Subscribing in the parameterless constructor also covers items added by the other
            // constructor, which chains to it.
            CollectionChanged += FullObservableCollectionCollectionChanged;
        }

        public RealObservableCollection(IEnumerable<T> pItems) : this()
        {
            foreach (var item in pItems)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Set up hook for change detection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FullObservableCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handlers are attached to added items and removed from dropped ones, so dropped items
            // no longer raise events.
            if (e.NewItems != null)
            {
                foreach (Object item in e.NewItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged += ItemPropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Object item in e.OldItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged -= ItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Clear raises a Reset without OldItems, so the items are unhooked here first.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var item in this)
                item.PropertyChanged -= ItemPropertyChanged;
            base.ClearItems();
        }

        /// <summary>
        /// Fire change event when internal item change happens
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reported as a Replace of the item with itself at its current index so bound views
            // refresh that row.
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, this.IndexOf((T)sender));
            OnCollectionChanged(args);
        }
    }
}
