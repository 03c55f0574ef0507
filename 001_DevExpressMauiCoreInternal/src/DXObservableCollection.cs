/*
 * Extends ObservableCollection with batch AddRange, InsertRange and RemoveRange, each raising one
 * collection notification for the whole batch. ItemAdding and ItemRemoving are raised for every
 * item before it enters or leaves the list. Single-item operations reach the same events through
 * the InsertItem, SetItem, RemoveItem and ClearItems overrides. The batch methods change the
 * backing List<T> directly and then call OnCollectionChangedCore, which raises the Count and
 * Item[] property notifications followed by the collection event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace DevExpress.Maui.Core.Internal {
    public class DXObservableCollection<T> : ObservableCollection<T> {
        public DXObservableCollection() {
        }
        public DXObservableCollection(int capacity) {
            Items.Capacity = capacity;
        }
        public DXObservableCollection(List<T> list) : base(list) {
        }
        public DXObservableCollection(IEnumerable<T> collection) {
            if(collection == null)
                throw new ArgumentNullException("collection");
            // Capacity comes from the source's count when it is an ICollection and is 1 otherwise.
            // Copying goes straight into Items, so no ItemAdding or change events fire during
            // construction.
            Items.Capacity = GetCapacity(collection);
            CopyFrom(collection);
        }
        /// <summary>
        /// Recasts the base storage to List&lt;T&gt; so the batch methods can use its AddRange,
        /// InsertRange and RemoveRange.
        /// </summary>
        protected new List<T> Items {
            get {
                return (List<T>)base.Items;
            }
        }
        public event EventHandler<T> ItemAdding;
        public event EventHandler<T> ItemRemoving;
        protected internal void AddRange(IEnumerable<T> items) {
            // The input is materialized once, so it is enumerated a single time and can be passed
            // as the event's item list; an empty batch raises nothing.
            List<T> itemsToAdd = new List<T>(items);
            if(itemsToAdd.Count == 0) return;
            // This is captured before adding because the new items start at the old end. Example:
            // 4 items plus 3 new gives one Add event at index 4 that lists 3 items.
            int startIndex = Items.Count;
            if(ItemAdding != null)
                itemsToAdd.ForEach(x => ItemAdding(this, x));
            Items.AddRange(itemsToAdd);
            OnCollectionChangedCore(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemsToAdd, startIndex));
        }
        protected internal void InsertRange(int index, IEnumerable<T> items) {
            List<T> itemsToInsert = new List<T>(items);
            if(itemsToInsert.Count == 0) return;
            if(ItemAdding != null)
                itemsToInsert.ForEach(x => ItemAdding(this, x));
            Items.InsertRange(index, itemsToInsert);
            OnCollectionChangedCore(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemsToInsert, index));
        }
        protected internal void RemoveRange(int index, int count) {
            if(count == 0) return;
            List<T> removedItems = new List<T>(count);
            // Removed items are copied out before removal so ItemRemoving handlers and the Remove
            // event can still see them. Example: RemoveRange(2, 3) collects indices 2, 3 and 4.
            for(int i = index; i < index + count; i++)
                removedItems.Add(Items[i]);
            if(ItemRemoving != null)
                removedItems.ForEach(x => ItemRemoving(this, x));
            Items.RemoveRange(index, count);
            OnCollectionChangedCore(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems, index));
        }
        protected override void InsertItem(int index, T item) {
            ItemAdding?.Invoke(this, item);
            base.InsertItem(index, item);
        }
        protected override void SetItem(int index, T item) {
            // A replacement is reported to handlers as removing the old item and then adding the
            // new one.
            ItemRemoving?.Invoke(this, this[index]);
            ItemAdding?.Invoke(this, item);
            base.SetItem(index, item);
        }
        protected override void RemoveItem(int index) {
            ItemRemoving?.Invoke(this, this[index]);
            base.RemoveItem(index);
        }
        protected override void ClearItems() {
            // A collection that is already empty returns early and raises no Reset.
            if(Items.Count == 0) return;
            if(ItemRemoving != null)
                Items.ForEach(x => ItemRemoving(this, x));
            base.ClearItems();
        }
        void OnCollectionChangedCore(NotifyCollectionChangedEventArgs e) {
            // Move and Replace leave the element count unchanged, so only Item[] is announced for
            // them.
            if(e.Action != NotifyCollectionChangedAction.Move && e.Action != NotifyCollectionChangedAction.Replace)
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(e);
        }
        void CopyFrom(IEnumerable<T> collection) {
            IList<T> items = Items;
            if(collection != null && items != null) {
                using(IEnumerator<T> enumerator = collection.GetEnumerator()) {
                    while(enumerator.MoveNext()) {
                        items.Add(enumerator.Current);
                    }
                }
            }
        }
        public int BinarySearch(T item) {
            return Items.BinarySearch(item);
        }
        public int BinarySearch(T item, IComparer<T> comparer) {
            return Items.BinarySearch(item, comparer);
        }
        public int FindIndex(Predicate<T> match) {
            return Items.FindIndex(match);
        }
        public int FindIndex(int startIndex, Predicate<T> match) {
            return Items.FindIndex(startIndex, match);
        }
        public int FindIndex(int startIndex, int count, Predicate<T> match) {
            return Items.FindIndex(startIndex, count, match);
        }
        public void ForEach(Action<T> action, bool parallel = false) {
            if(parallel) {
              // Parallel mode calls action on items by index across threads, in no set order.
              System.Threading.Tasks.Parallel.For(0, Count, i => { action(base[i]);});
            } else Items.ForEach(action);
        }
        static int GetCapacity(IEnumerable<T> collection) {
            if(collection is System.Collections.ICollection)
                return ((System.Collections.ICollection)collection).Count;
            if(collection is System.Collections.IList)
                return ((System.Collections.IList)collection).Count;
            return 1;
        }
    }
}
