/*
 * Connects a MAUI DataGridView to the native Android grid's callback interfaces. DataProvider
 * answers the native grid's data queries by forwarding them to an IGridDataProvider. It converts
 * cell values between managed and Java objects with ValueConverter, and uses the column's declared
 * type when converting native values back. GridAction receives native user interactions (taps,
 * swipes, row drags, pull-to-refresh, load-more, closing the editor) and forwards them to the
 * DataGridView, translating the native GridElement into a DataGridElement. Both types derive from
 * Java.Lang.Object so the native grid can hold and call them.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.DataGrid.Internal;
using Java.Lang;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Providers.GridEditor;
using Java.Interop;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors.Internal;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Helpers;

namespace DevExpress.Maui.DataGrid.Android.Internal {
    /// <summary>
    /// Row indices from the native grid are passed to the wrapped provider unchanged; no range
    /// checks happen here.
    /// </summary>
    public class DataProvider : Java.Lang.Object, IDataProvider {
        readonly IGridDataProvider dataProvider;

        public DataProvider(IGridDataProvider dataProvider) {
            this.dataProvider = dataProvider;
        }
        /// <summary>
        /// Only visible rows are counted, so the native grid's row indices run over visible rows.
        /// </summary>
        public int RowCount { get => dataProvider.VisibleRowCount; }

        public Java.Lang.Object GetValue(string fieldName, int rowIndex) {
            object value = dataProvider.GetCellValue(fieldName, rowIndex);
            // The managed cell value is wrapped as a Java object before the native grid receives
            // it.
            return Android.Internal.ValueConverter.ConvertToNative(value);
        }

        public string GetDisplayText(string fieldName, int visibleIndex) {
            return dataProvider.GetCellDisplayText(fieldName, visibleIndex);
        }

        public string GetDisplayText(Java.Lang.Object value, string fieldName, int rowIndex) {
            // The native value is converted to the column's declared type first, so the display
            // text is produced from a managed value of that type.
            return dataProvider.GetDisplayText(Android.Internal.ValueConverter.ConvertFromNative(value, dataProvider.GetColumnType(fieldName)), fieldName, rowIndex);
        }

        public GroupInfo GetGroupInfo(int rowIndex) {
            // When no group data comes back, null is returned instead of a GroupInfo.
            var data = dataProvider.GetGroupRowData(rowIndex, null);
            return data != null ? new GroupInfo(data?.GroupText, data.Summary, data.IsCollapsed) : null;
        }

        public string GetTotalSummary(int columnVisibleIndex) {
            var summaries = dataProvider.GetTotalSummary(columnVisibleIndex);
            // A null or empty summary array gives null, which is different from an empty string.
            if(summaries == null || summaries.Length == 0)
                return null;
            string text = summaries[0];
            // Several summaries for one column are joined with newlines, so one footer cell shows
            // them stacked; for example {"Sum=10", "Max=5"} becomes "Sum=10\nMax=5".
            for(int i = 1; i < summaries.Length; i++) {
                text += string.Format("\n{0}", summaries[i]);
            }
            return text;
        }

        public bool IsGroupRow(int rowIndex) {
            return dataProvider.IsGroupRow(rowIndex);
        }

        public string SetCellValue(string fieldName, int rowIndex, Java.Lang.Object value) {
            // The native value is converted to the column's type before it is stored, and the
            // provider's string result is returned unchanged.
            return dataProvider.SetCellValue(fieldName, rowIndex, Android.Internal.ValueConverter.ConvertFromNative(value, dataProvider.GetColumnType(fieldName)));
        }
        public string GetCellErrorText(string fieldName, int visibleIndex) {
            return dataProvider.GetCellErrorText(fieldName, visibleIndex);
        }
    }
    public class GridAction : Java.Lang.Object, IGridAction {
        Context context;
        /// <summary>
        /// ColumnHeader, Row and GroupRow map one to one; any other native element falls back to
        /// TotalSummary.
        /// </summary>
        static DataGridElement ToForms(GridElement gridElement) {
            if(gridElement == GridElement.ColumnHeader)
                return DataGridElement.ColumnHeader;
            if(gridElement == GridElement.Row)
                return DataGridElement.Row;
            if(gridElement == GridElement.GroupRow)
                return DataGridElement.GroupRow;
            return DataGridElement.TotalSummary;
        }

        DataGridView GridControl { get; }
        public GridAction(DataGridView gridControl, Context context) {
            // Throws when no grid is given; the context is stored without a check.
            DevExpress.Utils.Guard.ArgumentNotNull(gridControl, "gridControl");
            this.GridControl = gridControl;
            this.context = context;

        }

        public void PullTeRefresh() {
            GridControl.StartPullToRefresh();
        }

        public void LoadMore() {
            GridControl.StartLoadMore();
        }

        public void CellTap(GridElement gridElement, int rowVisibleIndex, int columnIndex) {
            var formsElement = ToForms(gridElement);
            // A Row tap that reports int.MinValue as its row index is dropped here, while other
            // elements with that index still reach the grid.
            if(rowVisibleIndex == int.MinValue && formsElement == DataGridElement.Row)
                return;
            GridControl.ElementTap(rowVisibleIndex, columnIndex, formsElement);
        }

        public void CellTapConfirmed(GridElement gridElement, int rowVisibleIndex, int columnIndex) {
            GridControl.ElementTapConfirmed(rowVisibleIndex, columnIndex, ToForms(gridElement));
        }

        public void CellDoubleTap(GridElement gridElement, int rowVisibleIndex, int columnIndex) {
            GridControl.ElementDoubleTap(rowVisibleIndex, columnIndex, ToForms(gridElement));
        }

        public void CellLongPress(GridElement gridElement, int rowVisibleIndex, int columnIndex) {
            GridControl.ElementLongPress(rowVisibleIndex, columnIndex, ToForms(gridElement));
        }


        public bool CanLoadMore() {
            return GridControl.CanLoadMoreExecute();
        }

        public bool CanPullToRefresh() {
            return GridControl.CanPullToRefreshExecute();
        }

        public bool CloseEditor(bool applyChanges) {
            return GridControl.CloseEditor(applyChanges);
        }

        public bool CanDragRow(int index) {
            return GridControl.CanDragRow(index);
        }

        public bool CanDropRow(int sourceIndex, int targetIndex) {
            return GridControl.CanDropRow(sourceIndex, targetIndex);
        }

        public void DropRow(int sourceIndex, int targetIndex) {
            GridControl.Drop(sourceIndex, targetIndex);
        }

        public void SelectionChanged(View cellView, int rowVisibleIndex, int columnIndex) {
            // Only cells hosted in a DXGridViewContainer whose element is bound to CellData are
            // updated; other views are ignored. IsSelected is recomputed by comparing the cell's
            // row handle with the grid's selected row handle, so bindings to IsSelected refresh.
            if(cellView is DXGridViewContainer dxGridContainer) {
                var visualElement = dxGridContainer.Element;
                if(visualElement.BindingContext is CellData cellData) {
                    var rowHandle = GridControl.GetRowHandleByVisibleIndex(rowVisibleIndex);
                    cellData.IsSelected = GridControl.SelectedRowHandle == rowHandle;
                }
            }
        }

        public bool SwipeButtonShowing(bool leadingSwipe, int rowIndex, int swipeItemIndex) {
            // leadingSwipe selects the start or end swipe items, and swipeItemIndex indexes that
            // collection directly. The visible row index is turned into a row handle and row item,
            // so the grid's showing event sees the data item rather than a position.
            var swipeItems = leadingSwipe ? GridControl.StartSwipeItems : GridControl.EndSwipeItems;
            var swipeItem = swipeItems[swipeItemIndex];
            var rowHandle = GridControl.GetRowHandleByVisibleIndex(rowIndex);
            var rowData = GridControl.GetRowItem(rowHandle);
            return GridControl.RaiseSwipeItemShowing(swipeItem, rowHandle, rowData, leadingSwipe);
        }
    }
}
