/*
 * Builds on Collection<T>, whose Add, Insert, Remove, indexer set and Clear all route through the
 * four overridden hooks. Each change therefore raises CollectionChanged once, after the list has
 * been updated, with the items as one-element arrays.
 */
using System;
using System.Collections.ObjectModel;

namespace Gravity.DataBinding
{
    /// <summary>
    /// List that tells its observers about each item added, removed or replaced.
    /// </summary>
    public class ObservableList<T> : Collection<T>
    {
        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, new[] { item }, null);
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before removal so OldItems can carry it; a bad index throws here,
            // before any change or event.
            var old = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, null, new[] { old });
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Replace, new[] { item }, new[] { old });
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // Reset gives no OldItems, so observers cannot see what was cleared.
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, null, null);
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, T[] newItems, T[] oldItems)
        {
            var handler = CollectionChanged;
            if (handler != null)
                handler(this, new NotifyCollectionChangedEventArgs(action, newItems, oldItems));
        }
    }
}
