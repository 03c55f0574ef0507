using System;
using Microsoft.Maui;

namespace DevExpress.Maui.DataGrid.Internal {
    /// <summary>
    /// What a renderer reads of the grid: visible rows, group rows, cell values and texts, and the
    /// total summaries of a column. The grid implements it; on the net10.0 build nothing else
    /// reads it but tests.
    /// </summary>
    public interface IGridDataProvider {
        int VisibleRowCount { get; }
        Type GetColumnType(string fieldName);
        bool IsGroupRow(int visibleIndex);
        GroupRowData GetGroupRowData(int visibleIndex, GroupRowData cachedData);
        object GetCellValue(string fieldName, int visibleIndex);
        string GetCellDisplayText(string fieldName, int visibleIndex);
        string GetDisplayText(object value, string fieldName, int visibleIndex);
        string SetCellValue(string fieldName, int visibleIndex, object value);
        string GetCellErrorText(string fieldName, int visibleIndex);
        bool IsDataObjectSupportValidation();
        string[] GetTotalSummary(int columnVisibleIndex);
    }

    /// <summary>Cell values as an editor reads and writes them.</summary>
    public interface ICellDataProvider {
        object GetValue(string fieldName, int visibleIndex);
        string SetValue(string fieldName, int visibleIndex, object value);
        string GetError(string fieldName, int visibleIndex);
    }

    /// <summary>The renderer's view of the grid; only the Android build has one.</summary>
    public interface IGridView : IDisposable {
        void Rebuild(DataGridView grid);
        void UpdateShouldRequestCustomCellAppearance(bool value);
        void UpdateAppearance(DataGridView grid);
        void UpdateColumnLayout(DataGridView grid);
        void UpdateGridStyle(DataGridView grid);
        void UpdateHeaders(DataGridView grid);
        void UpdateHeaderSettings(DataGridView grid);
        void UpdateRows();
        void UpdateRow(int visibleIndex);
        void UpdateRowSettings(DataGridView grid);
        void UpdateTotalSummaries();
        void UpdateTotalSummaryPanel(DataGridView grid);
        void UpdateShowFilterIcon(bool value);
        void UpdateShowFilterIcon(bool? value, int columnIndex);
        void UpdateShowFilterRow(bool value);
        void UpdateSwipeItemsAppearance(DataGridView grid);
        void SetReduceHeightToContent(bool value);
        void UpdateAllowCascadeUpdate(bool value);
        void UpdateAllowVirtualHorizontalScrolling(bool value);
        void UpdateFilterRowHeight(double value);
        void UpdateMaximumWidth(double value);
        void UpdateMaximumHeight(double value);
        void UpdateLoadMore(bool value);
        void UpdatePullToRefresh(bool value);
        void UpdateTemplateColumn(DataGridView grid);
        void ScrollToColumn(int index);
        void ScrollToRow(int visibleIndex);
        void SetFocusedRowIndex(int visibleIndex);
        void MoveRow(int fromIndex, int toIndex, Action completion);
        bool OpenInplaceEditor(EditRowViewModel viewModel, int rowVisibleIndex, int columnIndex);
        bool CloseInplaceEditor(bool applyChanges);
        void EndRefreshing();
    }

    /// <summary>A visitor over the kinds of grid column.</summary>
    interface IGridColumnVisitor {
        void Visit(AutoCompleteColumn column);
        void Visit(CheckBoxColumn column);
        void Visit(ComboBoxColumn column);
        void Visit(DateColumn column);
        void Visit(ImageColumn column);
        void Visit(NumberColumn column);
        void Visit(PickerColumn column);
        void Visit(TemplateColumn column);
        void Visit(TextColumn column);
        void Visit(TimeColumn column);
    }
}
