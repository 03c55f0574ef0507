/*
 * Observable collection of bindable items that keeps each item's BindingContext equal to the
 * collection's and forwards item PropertyChanged events as ItemPropertyChanged, with the
 * collection as the sender. Every insert, replace, remove or clear attaches or detaches the items
 * involved, so removed items lose both their context and their subscription.
 */
namespace DevExpress.Maui.DataGrid.Internal {
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Microsoft.Maui.Controls;

    internal class LayoutItemCollection<T> : ObservableCollection<T> where T : BindableObject {
        object bindingContext;
        public object BindingContext {
            get {
                return bindingContext;
            }
            set {
                // Reference comparison: assigning the same object skips pushing it to every item
                // again.
                if(bindingContext == value)
                    return;
                bindingContext = value;
                foreach(T item in this)
                    item.BindingContext = bindingContext;
            }
        }
        public event PropertyChangedEventHandler ItemPropertyChanged;
        protected override void InsertItem(int index, T item) {
            // Attached before the base insert so CollectionChanged handlers already see the item
            // with its context.
            OnItemAdded(item);
            base.InsertItem(index, item);
        }
        protected override void SetItem(int index, T item) {
            OnItemRemoved(base[index]);
            base.SetItem(index, item);
            OnItemAdded(item);
        }
        protected override void RemoveItem(int index) {
            OnItemRemoved(base[index]);
            base.RemoveItem(index);
        }
        protected override void ClearItems() {
            // Detaches every item before the base clear, because the Reset event that follows
            // carries no old items to detach later.
            for(int i = 0; i < Count; i++) {
                OnItemRemoved(base[i]);
            }
            base.ClearItems();
        }

        void OnItemAdded(T item) {
            item.BindingContext = BindingContext;
            item.PropertyChanged += OnItemPropertyChanged;
        }
        void OnItemRemoved(T item) {
            item.PropertyChanged -= OnItemPropertyChanged;
            item.BindingContext = null;
        }
        void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
            ItemPropertyChanged?.Invoke(this, e);
        }
    }
}
