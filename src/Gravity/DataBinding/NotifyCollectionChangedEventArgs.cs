/*
 * Carries one collection change to CollectionChanged handlers: its kind, the items added and the
 * items removed. ObservableList and ObservableDictionary pass null for a side with no items, and
 * for both sides on Reset.
 */
using System.Collections;

namespace Gravity.DataBinding
{
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset
    }

    public class NotifyCollectionChangedEventArgs
    {
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList newItems, IList oldItems)
        {
            Action = action;
            NewItems = newItems;
            OldItems = oldItems;
        }

        public NotifyCollectionChangedAction Action { get; private set; }

        public IList NewItems { get; private set; }

        public IList OldItems { get; private set; }
    }
}
