/*
 * Presents a plain IList as an IBindingList. Reads and writes go straight to the source, and the
 * source's change notifications come out as ListChanged events. The constructor listens to
 * INotifyCollectionChanged or, failing that, to IBindingList.ListChanged. Each notification
 * re-runs Watch before raising, so item subscriptions follow the current contents.
 * GetItemProperties supplies the column schema: from the item type, or for dictionaries from the
 * first item's keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Helpers;

namespace DevExpress.Maui.Core.Internal {
    /// <summary>
    /// A binding list over any list: it reports the source's changes and, with live data shaping
    /// (ItemPropertyNotificationMode.PropertyChanged), its items' property changes.
    /// </summary>
    public abstract class BindingListAdapterBase : IBindingList {
        protected readonly IList source;
        protected BindingListAdapterBase(IList source) => this.source = source;

        public event ListChangedEventHandler ListChanged;
        protected void RaiseListChanged(ListChangedEventArgs e) => ListChanged?.Invoke(this, e);

        public object this[int index] { get => source[index]; set => source[index] = value; }
        public int Count => source.Count;
        public bool IsReadOnly => source.IsReadOnly;
        public bool IsFixedSize => source.IsFixedSize;
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public int Add(object value) => source.Add(value);
        public void Clear() => source.Clear();
        public bool Contains(object value) => source.Contains(value);
        public int IndexOf(object value) => source.IndexOf(value);
        public void Insert(int index, object value) => source.Insert(index, value);
        public void Remove(object value) => source.Remove(value);
        public void RemoveAt(int index) => source.RemoveAt(index);
        public void CopyTo(Array array, int index) => source.CopyTo(array, index);
        public IEnumerator GetEnumerator() => source.GetEnumerator();

        /// <summary>
        /// Editing needs a writable list, and removal also needs one that can shrink. An array is
        /// writable but fixed size, so it allows edit but not remove.
        /// </summary>
        public bool AllowEdit => !source.IsReadOnly;
        public bool AllowNew => false;
        public bool AllowRemove => !source.IsReadOnly && !source.IsFixedSize;
        public bool SupportsChangeNotification => true;
        public bool SupportsSearching => false;
        public bool SupportsSorting => false;
        public bool IsSorted => false;
        public PropertyDescriptor SortProperty => null;
        public ListSortDirection SortDirection => ListSortDirection.Ascending;
        public object AddNew() => throw new NotSupportedException();
        public void AddIndex(PropertyDescriptor property) { }
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction) => throw new NotSupportedException();
        public int Find(PropertyDescriptor property, object key) => throw new NotSupportedException();
        public void RemoveIndex(PropertyDescriptor property) { }
        public void RemoveSort() { }
    }

    public class BindingListAdapter : BindingListAdapterBase, ITypedList {
        /// <summary>
        /// Only ItemPropertyNotificationMode.PropertyChanged makes Watch subscribe to items; with
        /// any other value no item events are followed.
        /// </summary>
        readonly ItemPropertyNotificationMode mode;
        readonly List<INotifyPropertyChanged> watched = new();

        public BindingListAdapter(IList source, ItemPropertyNotificationMode itemPropertyNotificationMode = default) : base(source) {
            mode = itemPropertyNotificationMode;
            // A source that implements both interfaces is followed only through CollectionChanged.
            // A binding list's own event arguments are passed on unchanged, after Watch.
            if(source is INotifyCollectionChanged notify) notify.CollectionChanged += OnCollectionChanged;
            else if(source is IBindingList binding) binding.ListChanged += (s, e) => { Watch(); RaiseListChanged(e); };
            Watch();
        }

        public object OriginalDataSource { get; set; }

        /// <summary>The properties of the source's item type, so an empty typed source still has its columns.</summary>
        public virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) {
            // Takes T from the first IList<T> among the source type's interfaces, so an empty
            // List<Order> still yields Order's properties. A non-generic list, or an
            // IList<object>, falls back to the runtime type of the first item.
            var type = source.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))?.GetGenericArguments()[0];
            if((type == null || type == typeof(object)) && source.Count > 0) type = source[0]?.GetType();
            // With no type, as for an empty ArrayList or a null first item, the schema is empty.
            return type == null ? new PropertyDescriptorCollection(null) : TypeDescriptor.GetProperties(type);
        }

        public string GetListName(PropertyDescriptor[] listAccessors) => string.Empty;

        public static BindingListAdapter CreateFromList(IList list, ItemPropertyNotificationMode itemPropertyNotificationMode = default) =>
            new(list, itemPropertyNotificationMode);

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Watch runs before the event, so item subscriptions already match the new contents
            // when ListChanged handlers run.
            Watch();
            // Only single-item Add and Remove keep their index. Adding two items at once, Reset
            // and every other unmatched case become Reset at -1. Replace reports the new starting
            // index however many items changed. Move passes the new index, then the old one, as
            // ListChangedEventArgs expects.
            RaiseListChanged(e.Action switch {
                NotifyCollectionChangedAction.Add when e.NewItems.Count == 1 => new ListChangedEventArgs(ListChangedType.ItemAdded, e.NewStartingIndex),
                NotifyCollectionChangedAction.Remove when e.OldItems.Count == 1 => new ListChangedEventArgs(ListChangedType.ItemDeleted, e.OldStartingIndex),
                NotifyCollectionChangedAction.Replace => new ListChangedEventArgs(ListChangedType.ItemChanged, e.NewStartingIndex),
                NotifyCollectionChangedAction.Move => new ListChangedEventArgs(ListChangedType.ItemMoved, e.NewStartingIndex, e.OldStartingIndex),
                _ => new ListChangedEventArgs(ListChangedType.Reset, -1),
            });
        }

        void Watch() {
            // Every earlier subscription is removed first, so an item that stays is not hooked
            // again on each change and a removed item stops reporting. The whole list is walked on
            // every notification.
            foreach(var item in watched) item.PropertyChanged -= OnItemPropertyChanged;
            watched.Clear();
            if(mode != ItemPropertyNotificationMode.PropertyChanged) return;
            foreach(var item in source.OfType<INotifyPropertyChanged>()) {
                item.PropertyChanged += OnItemPropertyChanged;
                watched.Add(item);
            }
        }

        void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // IndexOf finds the first match, so an item held twice is reported at its first index.
            // A sender no longer in the list gives -1 and raises nothing.
            var index = source.IndexOf(sender);
            if(index >= 0) RaiseListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }
    }

    /// <summary>A list of dictionaries whose keys (taken from the first item) are the item properties.</summary>
    public class DictionaryListAdapter : BindingListAdapter {
        public DictionaryListAdapter(IList source, ItemPropertyNotificationMode itemPropertyNotificationMode = default) : base(source, itemPropertyNotificationMode) { }

        public override PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) {
            // Only the first item shapes the columns. Keys found only in later items get no
            // column, and a first item that is not a dictionary gives an empty schema. For a first
            // item {Name: "A", Age: 3}, the columns are Name of type string and Age of type int; a
            // null value types its column as object.
            var first = source.Count > 0 ? source[0] as IDictionary : null;
            var keys = first?.Keys.Cast<object>().Select(k => k.ToString()) ?? Enumerable.Empty<string>();
            return new PropertyDescriptorCollection(keys.Select(k => (PropertyDescriptor)new KeyDescriptor(k, first[k]?.GetType() ?? typeof(object))).ToArray());
        }

        sealed class KeyDescriptor : PropertyDescriptor {
            readonly Type type;
            public KeyDescriptor(string key, Type type) : base(key, null) => this.type = type;
            public override Type ComponentType => typeof(IDictionary);
            public override bool IsReadOnly => false;
            public override Type PropertyType => type;
            public override bool CanResetValue(object component) => false;
            /// <summary>
            /// Reads and writes the component's entry under the property name, which is the key's
            /// string form; the component must be an IDictionary.
            /// </summary>
            public override object GetValue(object component) => ((IDictionary)component)[Name];
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => ((IDictionary)component)[Name] = value;
            public override bool ShouldSerializeValue(object component) => false;
        }
    }

    /// <summary>A list of TOut over a list of T.</summary>
    public class SimpleBridgeList<TOut, T> : List<TOut> {
        /// <summary>
        /// Copies the source once through Cast, so later source changes are not seen. Cast applies
        /// no numeric conversion: an int item with TOut long throws InvalidCastException during
        /// construction.
        /// </summary>
        public SimpleBridgeList(IList<T> source) : base(source.Cast<TOut>()) { }
    }
}
