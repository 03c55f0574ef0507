/*
 * Keeps an observable list of DataSummary items whose row ranges follow the collection's own. An
 * item that is inserted or set into the list takes the collection's range; an item that is
 * removed, replaced or cleared gets -1. Changing the collection's range pushes it to each item and
 * resets that item, which marks its cached value stale.
 */
namespace DevExpress.Maui.Core.Internal {
    using System;
    using System.Collections.ObjectModel;

    public class DataSummaryCollection : ObservableCollection<DataSummary>, ICloneable {
        int rowHandleFrom;
        int rowHandleTo;
        public DataSummaryCollection() {
            RowHandleFrom = -1;
            RowHandleTo = -1;
        }
        internal int RowHandleFrom {
            get { return rowHandleFrom; }
            set {
                // An unchanged value returns early, so items are not reset for nothing; the
                // constructor's -1 differs from the field's default of 0 and so runs the loop once
                // over an empty list.
                if(RowHandleFrom == value) return;
                rowHandleFrom = value;
                for(int i = 0; i < Count; i++) {
                    this[i].RowHandleFrom = value;
                    this[i].Reset();
                }
            }
        }
        internal int RowHandleTo {
            get { return rowHandleTo; }
            set {
                if(RowHandleTo == value) return;
                rowHandleTo = value;
                for(int i = 0; i < Count; i++) {
                    this[i].RowHandleTo = value;
                    this[i].Reset();
                }
            }
        }
        protected override void InsertItem(int index, DataSummary item) {
            base.InsertItem(index, item);
            AttachItem(item);
        }
        protected override void ClearItems() {
            // Items are detached before the base clear, while the indexer can still reach them.
            int count = Count;
            for(int i = 0; i < count; i++)
                DetachItem(this[i]);
            base.ClearItems();
        }
        protected override void RemoveItem(int index) {
            DetachItem(this[index]);
            base.RemoveItem(index);
        }
        protected override void SetItem(int index, DataSummary item) {
            DetachItem(this[index]);
            base.SetItem(index, item);
            AttachItem(item);
        }
        void AttachItem(DataSummary item) {
            if(item == null) return;
            item.RowHandleFrom = RowHandleFrom;
            item.RowHandleTo = RowHandleTo;
        }
        void DetachItem(DataSummary item) {
            if(item == null) return;
            item.RowHandleFrom = -1;
            item.RowHandleTo = -1;
        }
        object ICloneable.Clone() {
            return Clone();
        }
        /// <summary>
        /// Each item is cloned, not shared, and each clone takes the new collection's -1 range when
        /// it is added.
        /// </summary>
        public DataSummaryCollection Clone() {
            var res = new DataSummaryCollection();
            int count = Count;
            for(int i = 0; i < count; i++)
                res.Add(this[i].Clone());
            return res;
        }
        public void Reset() {
            int count = Count;
            for(int i = 0; i < count; i++)
                this[i].Reset();
        }
    }
}
