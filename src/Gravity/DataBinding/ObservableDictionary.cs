/*
 * Wraps a private Dictionary and raises CollectionChanged after each change made through its own
 * members: Add for new keys, Replace for overwritten ones, Remove with the dropped pair, and Reset
 * on Clear. Reads and enumeration go straight to the inner dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Dictionary that tells its observers about each entry added, removed or replaced; the items
    /// of the event are KeyValuePair entries.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        public TValue this[TKey key]
        {
            get { return dictionary[key]; }
            set
            {
                TValue old;
                // An existing key is overwritten and reported as Replace, with the new pair in
                // NewItems and the displaced pair in OldItems. A missing key goes through Add, so
                // it raises Add instead.
                if (dictionary.TryGetValue(key, out old))
                {
                    dictionary[key] = value;
                    OnCollectionChanged(NotifyCollectionChangedAction.Replace, Entry(key, value), Entry(key, old));
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        public ICollection<TKey> Keys { get { return dictionary.Keys; } }

        public ICollection<TValue> Values { get { return dictionary.Values; } }

        public int Count { get { return dictionary.Count; } }

        public bool IsReadOnly { get { return false; } }

        public void Add(TKey key, TValue value)
        {
            // Dictionary.Add throws on a key already present before any event is raised, so
            // observers only ever see entries that were stored.
            dictionary.Add(key, value);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, Entry(key, value), null);
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Remove(TKey key)
        {
            TValue old;
            // The old value is read first so the Remove event can carry the dropped pair; a
            // missing key returns false and raises no event.
            if (!dictionary.TryGetValue(key, out old))
                return false;
            dictionary.Remove(key);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, null, Entry(key, old));
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when both key and value match the stored entry: with key 1 stored as
            // "a", removing (1, "b") returns false and leaves the entry in place.
            return Contains(item) && Remove(item.Key);
        }

        public void Clear()
        {
            dictionary.Clear();
            // Reset carries no items, and it is raised even when the dictionary was already empty.
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, null, null);
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        private static IList Entry(TKey key, TValue value)
        {
            return new[] { new KeyValuePair<TKey, TValue>(key, value) };
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, IList newItems, IList oldItems)
        {
            var handler = CollectionChanged;
            if (handler != null)
                handler(this, new NotifyCollectionChangedEventArgs(action, newItems, oldItems));
        }
    }
}
