/*
 * Observable pair of a row's data item and its row handle; the grid sets both, and each setter
 * notifies only on an actual change.
 */
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid {
    public class RowData : NotificationObject {
        object item;
        int rowHandle;

        public object Item { get { return item; } internal set { if(item == value) return; item = value; OnPropertyChanged(nameof(Item)); } }
        public int RowHandle { get { return rowHandle; } internal set { if(rowHandle == value) return; rowHandle = value; OnPropertyChanged(nameof(RowHandle)); } }
    }
}
