/*
 * Wraps a Dictionary and raises ValueChanged, with the key and the new value, after each write
 * made through the indexer or either Add overload. Reads, Remove and Clear go straight to the
 * inner dictionary and raise nothing, so listeners learn only of values being set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.Maui.DataGrid {
    /// <summary>A dictionary that reports each value it is given.</summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue> {
        readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public class ObservableDictionaryEventHandlerArgs : EventArgs {
            public ObservableDictionaryEventHandlerArgs(TKey key, TValue value) {
                Key = key;
                Value = value;
            }
            public TKey Key { get; }
            public TValue Value { get; }
        }

        public event EventHandler<ObservableDictionaryEventHandlerArgs> ValueChanged;

        public TValue this[TKey key] {
            get { return items[key]; }
            set {
                // Both Add overloads route through here, so unlike Dictionary.Add, adding an
                // existing key overwrites it instead of throwing. The event also fires when the
                // new value equals the old one.
                items[key] = value;
                // Raised after the store, so a handler that reads this[key] sees the new value.
                ValueChanged?.Invoke(this, new ObservableDictionaryEventHandlerArgs(key, value));
            }
        }
        public ICollection<TKey> Keys => items.Keys;
        public ICollection<TValue> Values => items.Values;
        IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => items.Keys;
        IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => items.Values;
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public void Add(TKey key, TValue value) => this[key] = value;
        public void Add(KeyValuePair<TKey, TValue> item) => this[item.Key] = item.Value;
        /// <summary>
        /// Cleared and removed entries raise no event.
        /// </summary>
        public void Clear() => items.Clear();
        /// <summary>
        /// The pair matches only when the key is present and the stored value equals the given one
        /// under the default equality comparer.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)items).Contains(item);
        public bool ContainsKey(TKey key) => items.ContainsKey(key);
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)items).CopyTo(array, arrayIndex);
        public bool Remove(TKey key) => items.Remove(key);
        public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)items).Remove(item);
        public bool TryGetValue(TKey key, out TValue value) => items.TryGetValue(key, out value);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
