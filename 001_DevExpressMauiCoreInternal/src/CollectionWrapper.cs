/*
 * Wraps any IEnumerable behind one read surface (index, count, IndexOf, lookup by member value)
 * and a single CollectionChanged event. Setting Collection rebuilds three pieces in order: an
 * accessor chosen by the source's interfaces, a strategy that forwards the source's own change
 * events, and the item type. A Reset is raised last. Strategies call back into
 * RaiseCollectionChanged, so IBindingList and INotifyCollectionChanged sources both surface as
 * NotifyCollectionChangedEventArgs, while other sources raise nothing beyond that Reset.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace DevExpress.Maui.Core.Internal {
    public class CollectionWrapper {
        /// <summary>
        /// Holds the subscription to the current source and is replaced on every Collection change.
        /// </summary>
        ICollectionWrapperStrategy strategy;
        /// <summary>
        /// Starts as NullAccessor, so Count gives 0 and the indexer gives null before any
        /// collection is set.
        /// </summary>
        IListAccessor accessor;
        IEnumerable enumerable;
        Type itemType;

        public IEnumerable Collection {
            get { return enumerable; }
            set {
                // Assigning the same reference again causes no resubscription and no Reset.
                if(enumerable == value) return;
                enumerable = value;
                UpdateAccessor();
                // The accessor is rebuilt before the Reset is raised, so handlers that read Count
                // or the indexer see the new source.
                UpdateStrategy();
                UpdateItemType();
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        public object this[int index] {
            get { return accessor[index]; }
        }
        public int Count {
            get { return accessor.Count; }
        }
        public Type ItemType {
            get { 
                if(itemType == null) {
                    // If the source is empty or its first item is null, UndefinedItemType is
                    // returned without caching, so a later call tries again once items exist; a
                    // found type is cached in the field.
                    var firstItem = enumerable?.Cast<object>().FirstOrDefault();
                    if(firstItem != null) itemType = firstItem.GetType();
                    else return typeof(UndefinedItemType);
                }
                return itemType; 
            }
            private set { itemType = value; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public CollectionWrapper() {
            accessor = NullAccessor.Instance;
        }

        public object ItemByValue(string memberName, object value) {
            if(enumerable == null || value == null || string.IsNullOrEmpty(memberName)) return null;
            foreach(var item in enumerable) {
                object propertyValue;
                // The scan returns null at the first item whose member cannot be read rather than
                // skipping it. Example: memberName "Id", value 5, items with Id 3 then 5 gives the
                // second item, since boxed ints compare equal through object.Equals.
                if(!ReflectionUtils.TryGetPropertyValue(item, memberName, out propertyValue)) return null;
                if(object.Equals(propertyValue, value)) return item;
            }
            return null;
        }

        public int IndexOf(object value) {
            return accessor.IndexOf(value);
        }

        void UpdateStrategy() {
            // The old source's handlers are detached first so its events no longer reach this
            // wrapper.
            strategy?.Unsubscribe(this);
            strategy = CreateStrategy(enumerable);
            strategy.Subscribe(this);
        }
        void UpdateItemType() {
            if(enumerable == null) {
                ItemType = null;
                return;
            }
            Type enumerableType = enumerable.GetType();
            // Arrays report their declared element type, even when empty.
            if(enumerableType.IsArray) {
                ItemType = enumerableType.GetElementType();
            } else {
                Type itemType;
                bool isList;
                itemType = TypeHelper.GetRowType(enumerableType, out isList);
                // When the type helper yields no row type, the first item's runtime type is used;
                // if that is also null, the ItemType getter retries later.
                if(itemType == null) {
                    var firstItem = enumerable.Cast<object>().FirstOrDefault();
                    if(firstItem != null) itemType = firstItem.GetType();
                }
                ItemType = itemType;
            }
        }
        /// <summary>
        /// IList gives direct indexing and IndexOf, ICollection gives only a stored Count, and
        /// anything else is walked by enumeration on every access.
        /// </summary>
        IListAccessor CreateAccessor(IEnumerable enumerable) {
            if(enumerable == null) {
                return NullAccessor.Instance;
            } else {
                var list = enumerable as IList;
                if(list != null) {
                    return new ListAccessor(list);
                } else {
                    var collection = enumerable as ICollection;
                    if(collection != null) {
                        return new CollectionAccessor(collection);
                    }
                }
                return new DefaultAccessor(enumerable);
            }
        }
        void UpdateAccessor() {
            accessor = CreateAccessor(enumerable);
        }
        
        ICollectionWrapperStrategy CreateStrategy(IEnumerable enumerable) {
            // IBindingList is tested first, so a source that also implements
            // INotifyCollectionChanged has only its ListChanged forwarded. A null source falls
            // through to the default strategy, which subscribes to nothing.
            var bindingList = enumerable as System.ComponentModel.IBindingList;
            if(bindingList != null) {
                return new BindingListWrapperStrategy(bindingList);
            } else {
                var notifyCollectionChanged = enumerable as INotifyCollectionChanged;
                if(notifyCollectionChanged != null) {
                    return new NotifyCollectionChangedWrapperStrategy(notifyCollectionChanged);
                }
            }
            return new DefaultCollectionWrapperStrategy();
        }       
        internal void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args) {
            if(CollectionChanged != null) CollectionChanged(this, args);
        }
    }
    /// <summary>
    /// Used for sources without change notification; Subscribe and Unsubscribe do nothing.
    /// </summary>
    class DefaultCollectionWrapperStrategy : ICollectionWrapperStrategy {
        public void Subscribe(CollectionWrapper wrapper) {
        }
        public void Unsubscribe(CollectionWrapper wrapper) {
        }
    }
    class NotifyCollectionChangedWrapperStrategy : ICollectionWrapperStrategy {
        INotifyCollectionChanged collection;
        CollectionWrapper wrapper;

        public NotifyCollectionChangedWrapperStrategy(INotifyCollectionChanged collection) {
            this.collection = collection;
        }

        /// <summary>
        /// Keeps the wrapper so OnCollectionChanged can pass the source's args on unchanged.
        /// </summary>
        public void Subscribe(CollectionWrapper wrapper) {
            this.wrapper = wrapper;
            collection.CollectionChanged += OnCollectionChanged;
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            wrapper.RaiseCollectionChanged(e);
        }

        public void Unsubscribe(CollectionWrapper wrapper) {
            this.wrapper = null;
            collection.CollectionChanged -= OnCollectionChanged;
        }
    }
    class BindingListWrapperStrategy : ICollectionWrapperStrategy {
        System.ComponentModel.IBindingList bindingList;
        CollectionWrapper wrapper;
        
        public BindingListWrapperStrategy(System.ComponentModel.IBindingList bindingList) {
            this.bindingList = bindingList;
        }
        public void Subscribe(CollectionWrapper wrapper) {
            this.wrapper = wrapper;
            bindingList.ListChanged += this.OnListChanged;
        }

        void OnListChanged(object sender, System.ComponentModel.ListChangedEventArgs e) {
            wrapper.RaiseCollectionChanged(this.ConvertListChangedArgsToCollectionChangedEventArgs(e));
        }
        
        public void Unsubscribe(CollectionWrapper wrapper) {
            this.wrapper = null;
            bindingList.ListChanged -= this.OnListChanged;
        }

        /// <summary>
        /// Add and Move read the item at NewIndex, which the list already holds after the change.
        /// Remove carries no item because the item has left the list. Any other type, such as
        /// ItemChanged, becomes a Replace at NewIndex with a null old item.
        /// </summary>
        NotifyCollectionChangedEventArgs ConvertListChangedArgsToCollectionChangedEventArgs(System.ComponentModel.ListChangedEventArgs e) {
            var type = e.ListChangedType;
            switch(type) {
                case System.ComponentModel.ListChangedType.ItemAdded:
                    return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, bindingList[e.NewIndex], e.NewIndex);
                case System.ComponentModel.ListChangedType.ItemDeleted:
                    return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, null, e.NewIndex);
                case System.ComponentModel.ListChangedType.ItemMoved:
                    return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, bindingList[e.NewIndex], e.NewIndex, e.OldIndex);
                case System.ComponentModel.ListChangedType.Reset:
                    return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                default:
                    return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, bindingList[e.NewIndex], null, e.NewIndex);
            }
        }
    }
}
