/*
 * Connects a DevExpress GridDataController to an IDataGrid in both directions. The constructor
 * registers the provider as every client role the controller accepts and forwards the controller's
 * list-changed and custom-summary events to the grid. The grid calls the public methods to bind a
 * source, filter, group, sort, move and edit rows, and read row handles, group values and
 * summaries; each becomes one or more controller calls. The controller calls back through the
 * explicit interface members to refresh rows and totals, sync selection, supply unbound and
 * complex columns, custom sort comparisons and validation errors. Two Locker fields and the
 * validationError field are shared between these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using DevExpress.Data;
using DevExpress.Data.Mask;
using DevExpress.Utils;
using DevExpress.Data.Helpers;
using DevExpress.Data.Filtering;
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Maui.Core.Internal {
    public class DataGridDataProvider : IDataGridDataProvider, IDataControllerCurrentSupport, IDataControllerVisualClient, IDataControllerSort, IDataControllerData, IDataControllerData2, IDataControllerValidationSupport {
        readonly IDataGrid grid;
        readonly GridDataController data;
        /// <summary>
        /// Message of the last cell-post exception. SetCellValue clears it before writing and
        /// OnPostCellException fills it during the write, so SetCellValue returns only the error
        /// from its own write, or null.
        /// </summary>
        string validationError;
        /// <summary>
        /// Taken by LockLayoutUpdate, by the summary resets while they replace their collections,
        /// and by GroupAndSortData when the number of grouped columns changes.
        /// </summary>
        Locker updateLayoutLocker = new Locker();
        /// <summary>
        /// While held, the UpdateColumns callback returns early, so grid.OnDataColumnsChanged is
        /// not raised during UpdateUnboundColumns.
        /// </summary>
        Locker updateColumnsLocker = new Locker();
        public bool IsSorted { get { return data.IsSorted; } }
        public bool IsGrouped { get { return data.IsGrouped; } }
        public int GroupRowCount { get { return data.GroupRowCount; } }
        public int VisibleRowCount { get { return data.VisibleCount; } }
        public bool AutoExpandAllGroups {
            get { return data.AutoExpandAllGroups; }
            set { data.AutoExpandAllGroups = value; }
        }
        /// <summary>
        /// Maps straight to the controller's current row. Data rows have handles &gt;= 0 and group
        /// rows have negative handles, as GetChildRowCount and GetChildRowHandle rely on.
        /// </summary>
        public int SelectedRowHandle { get { return data.CurrentControllerRow; } set { data.CurrentControllerRow = value; } }
        public DataColumnInfoCollection DataColumns { get { return data.Columns; } }
        public object DataSource { get; private set; }
        public IList DataSourceList { get; private set; }
        /// <summary>
        /// Null when the extracted list is not a BindingListAdapterBase.
        /// </summary>
        public BindingListAdapterBase DataSourceBindingList {
            get {
                return this.DataSourceList as BindingListAdapterBase;
            }
        }

        /// <summary>
        /// One instance fills the visual, data, validation, current-row and sort client roles, so
        /// every controller callback below arrives on this object.
        /// </summary>
        public DataGridDataProvider(IDataGrid grid) {
            this.grid = grid;
            this.data = new GridDataController();
            this.data.VisualClient = this;
            this.data.DataClient = this;
            this.data.ValidationClient = this;
            this.data.CurrentClient = this;
            this.data.SortClient = this;
            this.data.CustomSummary += OnDataControllerCustomSummary;
            this.data.ListChanged += OnDataControllerListChanged;
        }


        /// <summary>
        /// Each list change reaches the grid first, then a selection-changed notification follows.
        /// </summary>
        void OnDataControllerListChanged(object sender, ListChangedEventArgs e) {
            this.grid.OnListChanged(e);
            this.grid.OnDataControllerSelectionChanged();
        }
        void OnDataControllerCustomSummary(object sender, CustomSummaryEventArgs e) {
            this.grid.RaiseCalculateCustomSummary(e);
        }


        /// <summary>
        /// Initial selection is switched off before rebinding and back on at the end, but only when
        /// the grid disallows an initially selected row. The filter and both summary resets run
        /// after SetDataSource because they resolve field names against data.Columns, which then
        /// holds the new source's columns. BeginUpdate and EndUpdate group these steps into one
        /// controller update.
        /// </summary>
        public void SetDataSource(object dataSource, bool allowLiveDataShaping) {
            this.DataSource = dataSource;
            UpdateAllowInitialSelection(false);
            this.DataSourceList = DataBindingHelper.ExtractDataSource(DataSource, allowLiveDataShaping);
            this.data.BeginUpdate();
            this.data.SetDataSource(this.DataSourceList);
            this.data.FilterCriteria = grid.FilterCriteria;
            ResetGroupSummaries();
            ResetTotalSummaries();
            this.data.EndUpdate();
            UpdateAllowInitialSelection(true);
        }
        /// <summary>
        /// The expression is handed straight to the controller.
        /// </summary>
        public void SetFilter(CriteriaOperator actualFilterExpression, bool isActive) {
            data.FilterCriteria = actualFilterExpression;
        }
        /// <summary>
        /// The columns lock keeps the controller's UpdateColumns callback from reaching the grid
        /// while the columns are rebuilt.
        /// </summary>
        public void UpdateUnboundColumns() {
            updateColumnsLocker.DoLockedAction(() => data.RePopulateColumns(false));
        }
        /// <summary>
        /// Each grid group summary whose field has no data column is skipped. The grid summary
        /// object itself is passed as the item's key, and GetGroupSummaryValue and
        /// GetGroupSummaries index the controller's result table with that same object.
        /// </summary>
        public void ResetGroupSummaries() {
            List<SummaryItem> groupSummaries = new List<SummaryItem>();
            foreach (IDataGrid.IGroupSummary summary in grid.GroupSummaries) {
                DataColumnInfo columnInfo = data.Columns[summary.FieldName];
                if (columnInfo != null) {
                    SummaryItem item = new SummaryItem(columnInfo, summary.Type, summary, summary.IgnoreNullValues);
                    groupSummaries.Add(item);
                }
            }
            updateLayoutLocker.DoLockedAction(() => {
                data.GroupSummary.ClearAndAddRange(groupSummaries.ToArray());
            });
        }
        /// <summary>
        /// Works like ResetGroupSummaries for totals. GetTotalSummaryValue finds each item by the
        /// grid summary object passed here as key.
        /// </summary>
        public void ResetTotalSummaries() {
            List<SummaryItem> totalSummaries = new List<SummaryItem>();
            foreach (IDataGrid.ITotalSummary summary in grid.TotalSummaries) {
                DataColumnInfo columnInfo = data.Columns[summary.FieldName];
                if (columnInfo != null) {
                    SummaryItem item = new SummaryItem(columnInfo, summary.Type, summary, summary.IgnoreNullValues);
                    totalSummaries.Add(item);
                }
            }
            updateLayoutLocker.DoLockedAction(() => {
                data.TotalSummary.ClearAndAddRange(totalSummaries.ToArray());
            });
        }
        /// <summary>
        /// Makes handle 0, the first data row, current.
        /// </summary>
        public void ResetSelection() {
            data.CurrentControllerRow = 0;
        }
        /// <summary>
        /// Nothing changes when the grid allows an initially selected row. Otherwise both the
        /// current-row and keep-focused flags take the given value.
        /// </summary>
        void UpdateAllowInitialSelection(bool value) {
            if(grid.AllowInitiallySelectedRow) return;
            data.AllowCurrentControllerRow = value;
            data.KeepFocusedRowOnUpdate = value;
        }
        /// <summary>
        /// Negative handles, which include group rows, are ignored.
        /// </summary>
        public void DeleteRow(int rowHandle) {
            if (rowHandle < 0) return;
            data.DeleteRow(rowHandle);
        }
        /// <summary>
        /// Builds the controller's sort list with the group column first, counted as the one group
        /// level, followed by the given columns that have SortIndex &gt; -1, a SortOrder other than
        /// None and are not grouped, in enumeration order. Columns whose field has no data column
        /// are dropped. For example, group column Category plus Price (SortIndex 0) and Name
        /// (SortIndex -1) gives [Category, Price] with groupCount 1. Nothing happens until the grid
        /// is loaded.
        /// </summary>
        public void GroupAndSortData(IEnumerable<IDataGrid.IColumn> sortColumns) {
            if(!grid.IsLoaded) return;
            List<DataColumnSortInfo> actualSortInfo = new List<DataColumnSortInfo>();
            int groupCount = 0;
            DataColumnSortInfo groupColumnSortInfo = null;
            if (grid.GroupColumn != null) {
                groupColumnSortInfo = GetSortInfo(grid.GroupColumn);
                if (groupColumnSortInfo != null) {
                    actualSortInfo.Add(groupColumnSortInfo);
                    groupCount++;
                }
            }
            if(sortColumns != null) {
                foreach (IDataGrid.IColumn column in sortColumns) {
                    if (column.SortIndex > -1 && column.SortOrder != DataSortOrder.None && !column.IsGrouped) {
                        DataColumnSortInfo sortInfo = GetSortInfo(column);
                        if (sortInfo != null) actualSortInfo.Add(sortInfo);
                    }
                }
            }
            // The editor is closed before rows are reordered.
            grid.CloseEditor(false);
            // A change in the number of group levels refreshes the visible columns and takes the
            // layout lock, which is released at the Unlock after the new sort info is applied.
            if (data.SortInfo.GroupCount != groupCount) {
                grid.UpdateVisibleColumns(true);
                this.updateLayoutLocker.Lock();
            }
            // When auto-expand is on and the grid is already grouped by exactly this one column,
            // auto-expand is switched off while the sort info is replaced, then restored, so
            // re-sorting within the same grouping does not apply expand-all again.
            bool restoreAutoExpandAllGroups = AutoExpandAllGroups;
            if (restoreAutoExpandAllGroups && groupCount == 1) {
                DataColumnSortInfo sortGroupInfo = data.SortInfo.GroupCount == 1 ? data.SortInfo.First() : null;
                if (groupColumnSortInfo.ColumnInfo == sortGroupInfo?.ColumnInfo)
                    AutoExpandAllGroups = false;
            }
            data.SortInfo.ClearAndAddRange(actualSortInfo.ToArray(), groupCount);
            AutoExpandAllGroups = restoreAutoExpandAllGroups;
            this.updateLayoutLocker.Unlock();
            // Headers are refreshed only when the grid is not locked. The selection notification
            // is sent either way.
            if (!grid.IsLocked()) {
                grid.UpdateHeaders();
            }
            grid.OnDataControllerSelectionChanged();
        }
        /// <summary>
        /// Returns null when the field is not a data column, and callers then skip the column.
        /// </summary>
        DataColumnSortInfo GetSortInfo(IDataGrid.IColumn column) {
            DataColumnInfo columnInfo = data.Columns[column.FieldName];
            if (columnInfo == null) return null;
            return new DataColumnSortInfo(columnInfo, GetColumnSortOrder(column.SortOrder), column.GroupInterval);
        }
        /// <summary>
        /// Every value other than Descending, None included, becomes Ascending.
        /// </summary>
        ColumnSortOrder GetColumnSortOrder(ColumnSortOrder sortOrder) {
            return sortOrder == ColumnSortOrder.Descending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
        }

        /// <summary>
        /// Only IList and DataTable sources can be reordered; other sources return unchanged.
        /// Target indexes are calculated before any change. Inside one controller update, the given
        /// sort-column values are first written to the moved row through SetCellValue, then the row
        /// is moved in the source.
        /// </summary>
        public void MoveRow(int sourceRowHandle, int targetRowHandle, Dictionary<string, object> sortColumnValues) {
            if (!(DataSource is IList) && !(DataSource is DataTable)) return;
            int sourceRowIndex = GetSourceRowIndex(sourceRowHandle);
            int targetRowIndex = 0;
            CalcTargetIndexes(sourceRowHandle, sourceRowIndex, ref targetRowHandle, ref targetRowIndex);
            data.BeginUpdate();
            SetSortColumnValues(sortColumnValues, sourceRowHandle);
            DoSourceModification(sourceRowHandle, sourceRowIndex, targetRowIndex);
            data.EndUpdate();
        }
        /// <summary>
        /// Turns a drop on a handle into a source-list insert index. A group target is replaced by
        /// its first child, or by the row just before that child when the source is not above it,
        /// and the direction flag is flipped. The index is then shifted by one so the row lands
        /// beside the target after RemoveAt. Ascending example: source handle 2 at list index 5 and
        /// target handle 4 at index 3, so handle 2 &lt; 4 and 5 &gt; 3 give index 4. After removing
        /// index 5, inserting at 4 places the row right after the former index-3 item.
        /// </summary>
        void CalcTargetIndexes(int sourceRowHandle, int sourceRowIndex, ref int targetRowHandle, ref int targetRowIndex) {
            bool isDescending = GetIsDescendingSortMode();
            bool isGroup = IsGroupRow(targetRowHandle);
            if (isGroup) {
                isDescending = !isDescending;
                targetRowHandle = GetChildRowHandle(targetRowHandle, 0);
                if (!(sourceRowHandle < targetRowHandle)) targetRowHandle = targetRowHandle - 1;
                targetRowIndex = GetSourceRowIndex(targetRowHandle);
            }
            else targetRowIndex = GetSourceRowIndex(targetRowHandle);
            if (sourceRowHandle < targetRowHandle) {
                if (isDescending) {
                    if (sourceRowIndex < targetRowIndex) targetRowIndex = targetRowIndex - 1;
                }
                else {
                    if (sourceRowIndex > targetRowIndex) targetRowIndex = targetRowIndex + 1;
                }
            }
            else {
                if (isDescending) {
                    if (sourceRowIndex > targetRowIndex) targetRowIndex = targetRowIndex + 1;
                }
                else {
                    if (sourceRowIndex < targetRowIndex) targetRowIndex = targetRowIndex - 1;
                }
            }
        }
        /// <summary>
        /// For a list, the same row object is removed and reinserted. For a DataTable, the values
        /// are captured before removal and written back before InsertAt, and AcceptChanges leaves
        /// the reinserted row Unchanged so the move does not show as an added row.
        /// </summary>
        void DoSourceModification(int sourceRowHandle, int sourceRowIndex, int targetRowIndex) {
            IList list = this.DataSource as IList;
            if (list != null) {
                object listSourceRow = GetRow(sourceRowHandle);
                list.RemoveAt(sourceRowIndex);
                list.Insert(targetRowIndex, listSourceRow);
            }
            else {
                DataTable dataTable = this.DataSource as DataTable;
                if (dataTable != null) {
                    DataRow dataRow = dataTable.Rows[sourceRowIndex];
                    object[] oldValues = dataRow.ItemArray;
                    dataTable.Rows.RemoveAt(sourceRowIndex);
                    dataRow.ItemArray = oldValues;
                    dataTable.Rows.InsertAt(dataRow, targetRowIndex);
                    dataRow.AcceptChanges();
                }
            }
        }
        /// <summary>
        /// Returns false with no sort. With only the group column sorted, the group column's order
        /// decides. Otherwise the first entry after any group entry decides, which is index 1 when
        /// grouped and index 0 when not.
        /// </summary>
        bool GetIsDescendingSortMode() {
            if (data.SortInfo.Count == 0) return false;
            if (grid.GroupColumn != null && data.SortInfo.Count == 1) return grid.GroupColumn.SortOrder == DataSortOrder.Descending;
            int grpIndex = grid.GroupColumn == null ? 0 : 1;
            return data.SortInfo.Count > grpIndex && data.SortInfo[grpIndex].SortOrder == ColumnSortOrder.Descending;
        }
        /// <summary>
        /// Does nothing for a null dictionary. Each value is written through SetCellValue to the
        /// row being moved.
        /// </summary>
        void SetSortColumnValues(Dictionary<string, object> sortColumnValues, int sourceHandle) {
            if (sortColumnValues == null) return;
            foreach (string columnName in sortColumnValues.Keys)
                SetCellValue(sourceHandle, columnName, sortColumnValues[columnName]);
        }

        public void RefreshData() {
            data.RefreshData();
        }
        public void RefreshRow(int rowHandle) {
            data.RefreshRow(rowHandle, null);
        }
        public void BeginUpdate() {
            data.BeginUpdate();
        }
        public void EndUpdate() {
            data.EndUpdate();
        }
        /// <summary>
        /// Must be paired with UnlockLayoutUpdate, since it shares the lock that the summary resets
        /// and GroupAndSortData use.
        /// </summary>
        public void LockLayoutUpdate() {
            updateLayoutLocker.Lock();
        }
        public void UnlockLayoutUpdate() {
            updateLayoutLocker.Unlock();
        }
        /// <summary>
        /// Group rows give null instead of a data object.
        /// </summary>
        public object GetRow(int rowHandle) {
            if (IsGroupRow(rowHandle)) return null;
            return data.GetRow(rowHandle);
        }
        public int GetRowHandle(int sourceRowIndex) {
            return data.GetControllerRow(sourceRowIndex);
        }
        public int GetRowLevel(int rowHandle) {
            return data.GetRowLevel(rowHandle);
        }
        public int GetRowHandleByVisibleIndex(int visibleIndex) {
            return data.GetControllerRowHandle(visibleIndex);
        }
        /// <summary>
        /// Returns int.MinValue, the "no row" value also used by FindRow and GetChildRowHandle,
        /// when the controller's index is negative or not below VisibleCount.
        /// </summary>
        public int GetVisibleIndexByRowHandle(int rowHandle) {
            int visibleIndex = data.GetVisibleIndex(rowHandle);
            if (visibleIndex < 0 || visibleIndex >= data.VisibleCount) return int.MinValue;
            return visibleIndex;
        }
        public int GetSourceRowIndex(int rowHandle) {
            return data.GetListSourceRowIndex(rowHandle);
        }
        public object GetRowBySourceIndex(int sourceRowIndex) {
            return data.GetRowByListSourceIndex(sourceRowIndex);
        }
        public int GetParentRowHandle(int rowHandle) {
            return data.GetParentRowHandle(rowHandle);
        }
        /// <summary>
        /// Data-row handles are &gt;= 0 and have no children, so 0 is returned without asking the
        /// controller.
        /// </summary>
        public int GetChildRowCount(int groupRowHandle) {
            if (groupRowHandle >= 0) {
                return 0;
            }
            return data.GroupInfo.GetChildCount(groupRowHandle);
        }
        /// <summary>
        /// A data-row handle yields int.MinValue, the value used here for no row.
        /// </summary>
        public int GetChildRowHandle(int groupRowHandle, int childIndex) {
            if (groupRowHandle >= 0) {
                return int.MinValue;
            }
            return data.GroupInfo.GetChildRow(groupRowHandle, childIndex);
        }
        public object GetCellValue(int rowHandle, string fieldName) {
            return data.GetRowValue(rowHandle, fieldName);
        }
        public object GetGroupRowValue(int rowHandle) {
            return data.GetGroupRowValue(rowHandle);
        }
        public DataColumnInfo GetDataColumnInfo(string fieldName) {
            return data.Columns[fieldName];
        }
        public bool IsGroupRow(int rowHandle) {
            return data.IsGroupRowHandle(rowHandle);
        }
        public bool IsGroupCollapsed(int groupRowHandle) {
            return !data.IsRowExpanded(groupRowHandle);
        }
        public void ExpandGroupRow(int rowHandle) {
            data.ExpandRow(rowHandle);
        }
        public void CollapseGroupRow(int rowHandle) {
            data.CollapseRow(rowHandle);
        }
        public void ExpandAllGroups() {
            data.ExpandAll();
        }
        public void CollapseAllGroups() {
            data.CollapseAll();
        }
        /// <summary>
        /// Treats each index from 0 to VisibleListSourceRowCount - 1 as a row handle, passes the
        /// row object to the predicate and returns the first handle that matches, or int.MinValue.
        /// </summary>
        public int FindRow(Predicate<object> predicate) {
            for (int i = 0; i < data.VisibleListSourceRowCount; i++) {
                object row = GetRow(i);
                if (predicate(row)) return i;
            }
            return int.MinValue;
        }
        public int FindRow(object row) {
            return data.FindRowByRowValue(row, -1);
        }
        public int FindRowByValue(string fieldName, object value) {
            return data.FindRowByValue(fieldName, value, null);
        }
        public bool CanGetFieldValue(int rowHandle, string fieldName) {
            return data.Columns[fieldName] != null;
        }
        /// <summary>
        /// The write to the current row is committed at once by ending its edit, so an exception
        /// from either step is recorded by OnPostCellException before validationError is returned.
        /// Null means the write raised no cell error.
        /// </summary>
        public string SetCellValue(int rowHandle, string fieldName, object value) {
            validationError = null;
            data.SetRowValue(rowHandle, fieldName, value);
            if (rowHandle == SelectedRowHandle) {
                data.EndCurrentRowEdit();
            }
            return validationError;
        }
        /// <summary>
        /// The row becomes current first, because the controller begins editing only its current
        /// row.
        /// </summary>
        public void BeginRowEdit(int rowHandle) {
            data.CurrentControllerRow = rowHandle;
            data.BeginCurrentRowEdit();
        }
        public void EndCurrentRowEdit() {
            data.EndCurrentRowEdit();
        }
        public void EndRowEdit(int rowHandle) {
            data.EndCurrentRowEdit();
        }
        /// <summary>
        /// The index selects the grid's n-th group summary, which is the key stored by
        /// ResetGroupSummaries. A summary skipped there has no entry, so the Hashtable lookup
        /// yields null.
        /// </summary>
        public object GetGroupSummaryValue(int groupRowHandle, int index) {
            Hashtable groupSummary = data.GetGroupSummary(groupRowHandle);
            return groupSummary[grid.GroupSummaries.ElementAt(index)];
        }
        /// <summary>
        /// Returns one DataSummary per grid group summary in grid order. The value is set only when
        /// the controller returns a table for the group, so the descriptive fields are still filled
        /// when it does not.
        /// </summary>
        public IReadOnlyList<DataSummary> GetGroupSummaries(int groupRowHandle) {
            Hashtable groupSummary = data.GetGroupSummary(groupRowHandle);
            var result = new DataSummaryCollection();
            foreach(var summary in grid.GroupSummaries) {
                DataSummary ds = new DataSummary() {
                    FieldName =  summary.FieldName,
                    DisplayFormat = summary.DisplayFormat,
                    Type = summary.Type,
                    IgnoreNullValues = summary.IgnoreNullValues
                };
                if(groupSummary != null)
                    ds.SetSummaryValueForce(groupSummary[summary]);
                result.Add(ds);
            }
            return result;
        }
        /// <summary>
        /// Null when no item has this key, for example when its field had no data column during
        /// ResetTotalSummaries.
        /// </summary>
        public object GetTotalSummaryValue(IDataGrid.ITotalSummary summary) {
            SummaryItem si = data.TotalSummary.GetSummaryItemByKey(summary);
            return si?.SummaryValue;
        }
        /// <summary>
        /// Returns null with a null value for data rows or when no group column is set. The raw
        /// group value is first adjusted by the column's sort info. A group format string, when
        /// present, formats that value; otherwise the grid's display text is used. The sort info
        /// can then rewrite the final text.
        /// </summary>
        public string GetGroupDisplayValue(int rowHandle, out object groupRowValue) {
            if(!IsGroupRow(rowHandle) || grid.GroupColumn == null) {
                groupRowValue = null;
                return null;
            }
            object result = GetGroupRowValue(rowHandle);
            DataColumnInfo dataColumn = DataColumns[grid.GroupColumn.FieldName];
            GridDataColumnSortInfo groupInfo = SortData.GetSortInfo(dataColumn);
            groupRowValue = result;
            if(groupInfo != null) groupRowValue = groupInfo.UpdateGroupDisplayValue(result); 
            string columnDisplayFormatString = groupInfo?.GetColumnGroupFormat()?.FormatString;
            string displayText = string.Empty;
            if(!string.IsNullOrEmpty(columnDisplayFormatString))
                displayText = FormatStringConverter.GetFormattedValue(columnDisplayFormatString, groupRowValue, CultureInfo.CurrentUICulture)?.ToString();
            else
                displayText = grid.GetDisplayText(groupRowValue, rowHandle, grid.GroupColumn.FieldName);
            if (groupInfo != null) displayText = groupInfo.GetGroupDisplayText(groupRowValue, displayText);
            return displayText;
        }

        /// <summary>
        /// Selection is pushed to the grid only after loading, and then always when an initial row
        /// is allowed, or only when the grid already has a selection other than int.MinValue.
        /// </summary>
        bool AllowUpdateSelection {
            get {
                if (!grid.IsLoaded) return false;
                if (grid.AllowInitiallySelectedRow) return true;
                return grid.SelectedRowHandle != int.MinValue;
            }
        }

        /// <summary>
        /// A group row never stays current. Its first child is selected in the grid and made
        /// current in the controller. If that assignment raises this callback again, the row is
        /// then a data row and takes the else branch.
        /// </summary>
        void IDataControllerCurrentSupport.OnCurrentControllerRowChanged(CurrentRowEventArgs e) {
            if (!AllowUpdateSelection) {
                return;
            }
            int index = data.CurrentControllerRow;
            if (data.IsGroupRowHandle(index)) {
                grid.SelectedRowHandle = data.GroupInfo.GetChildRow(index, 0);
                data.CurrentControllerRow = grid.SelectedRowHandle;
            }
            else
                grid.SelectedRowHandle = data.CurrentControllerRow;
        }
        /// <summary>
        /// The grid's selected item follows the controller's current row object under the same rule
        /// as the handle.
        /// </summary>
        void IDataControllerCurrentSupport.OnCurrentControllerRowObjectChanged(CurrentRowChangedEventArgs e) {
            if (!AllowUpdateSelection) {
                return;
            }
            grid.SelectedItem = e.CurrentRow;
        }
        /// <summary>
        /// The controller is told that all rows form one page starting at index 0.
        /// </summary>
        int IDataControllerVisualClient.TopRowIndex {
            get { return 0; }
        }
        int IDataControllerVisualClient.PageRowCount {
            get { return this.VisibleRowCount; }
        }
        int IDataControllerVisualClient.VisibleRowCount {
            get { return -1; }
        }
        bool IDataControllerVisualClient.IsInitializing {
            get { return false; }
        }
        void IDataControllerVisualClient.ColumnsRenewed() {
        }
        /// <summary>
        /// Repeats the filter and summary steps that SetDataSource performs after binding.
        /// </summary>
        void IDataControllerVisualClient.RequestSynchronization() {
            data.FilterCriteria = grid.FilterCriteria;
            ResetGroupSummaries();
            ResetTotalSummaries();
        }
        void IDataControllerVisualClient.RequireSynchronization(IDataSync dataSync) {
        }
        /// <summary>
        /// Skipped while UpdateUnboundColumns holds the columns lock.
        /// </summary>
        void IDataControllerVisualClient.UpdateColumns() {
            if (updateColumnsLocker) return;
            grid.OnDataColumnsChanged();
        }
        /// <summary>
        /// Rows are rebuilt before the total summary values are refreshed and pushed to the native
        /// control.
        /// </summary>
        void IDataControllerVisualClient.UpdateLayout() {
            this.grid.UpdateRows();
            this.grid.UpdateTotalSummaryValues();
            this.grid.UpdateTotalSummariesInNative();
        }
        void IDataControllerVisualClient.UpdateRow(int controllerRowHandle) {
            this.grid.UpdateRow(controllerRowHandle);
        }
        void IDataControllerVisualClient.UpdateRowIndexes(int newTopRowIndex) {
        }
        /// <summary>
        /// The editor is closed before rows are updated or a rebuild is scheduled.
        /// </summary>
        void IDataControllerVisualClient.UpdateRows(int topRowIndexDelta) {
            this.grid.CloseEditorOnUpdateRows();
            this.grid.UpdateRowsOrScheduleRebuild();
        }
        void IDataControllerVisualClient.UpdateScrollBar() { }
        void IDataControllerVisualClient.UpdateTotalSummary() {
            this.grid.UpdateTotalSummaryValues();
            this.grid.UpdateTotalSummariesInNative();
        }
        /// <summary>
        /// Created on first use and then reused, with the same grid and controller.
        /// </summary>
        protected internal GridColumnSortData SortData {
            get => sortData ?? (sortData = new GridColumnSortData(grid, data));
        }
        GridColumnSortData sortData;
        void IDataControllerSort.BeforeGrouping() {
        }
        /// <summary>
        /// SortData.OnStart runs once before each sort pass.
        /// </summary>
        void IDataControllerSort.BeforeSorting() => SortData.OnStart();
        void IDataControllerSort.AfterGrouping() {
        }
        void IDataControllerSort.AfterSorting() {
        }
        ExpressiveSortInfo.Row IDataControllerSort.GetCompareRowsMethodInfo() => null;
        string[] IDataControllerSort.GetFindByPropertyNames() => Array.Empty<string>();
        bool IDataControllerSort.RequireDisplayText(DataColumnInfo column) => SortData.IsRequired(column);
        /// <summary>
        /// The controller supplies a list-source index, which is converted to a row handle for the
        /// grid's display text.
        /// </summary>
        string IDataControllerSort.GetDisplayText(int listSourceRow, DataColumnInfo info, object value, string columnName) {
            return grid.GetDisplayText(value, GetRowHandle(listSourceRow), columnName);
        }
        ExpressiveSortInfo.Cell IDataControllerSort.GetSortCellMethodInfo(DataColumnInfo dataColumnInfo, Type baseExtractorType, ColumnSortOrder order) {
            GridDataColumnSortInfo info = SortData.GetSortInfo(dataColumnInfo);
            return info?.GetCompareSortValuesInfo(baseExtractorType, order);
        }
        ExpressiveSortInfo.Cell IDataControllerSort.GetSortGroupCellMethodInfo(DataColumnInfo dataColumnInfo, Type baseExtractorType) {
            GridDataColumnSortInfo info = SortData.GetSortInfo(dataColumnInfo);
            return info?.GetCompareGroupValuesInfo(baseExtractorType);
        }
        /// <summary>
        /// Returns null when the column has no custom sort info or the comparer gives no result;
        /// otherwise returns whether the comparison is zero.
        /// </summary>
        bool? IDataControllerSort.IsEqualGroupValues(int listSourceRow1, int listSourceRow2, object value1, object value2, DataColumnInfo sortColumn) {
            GridDataColumnSortInfo info = SortData.GetSortInfo(sortColumn);
            if(info == null) return null;
            int? result = info.CompareGroupValues(listSourceRow1, listSourceRow2, value1, value2);
            if(result.HasValue) return result == 0;
            return null;
        }
        void IDataControllerSort.SubstituteSortInfo(SubstituteSortInfoEventArgs args) {
        }
        /// <summary>
        /// Only unbound columns with a field name are reported. Null is returned instead of an
        /// empty collection when there are none.
        /// </summary>
        UnboundColumnInfoCollection IDataControllerData.GetUnboundColumns() {
            UnboundColumnInfoCollection columns = new UnboundColumnInfoCollection();
            foreach (IDataGrid.IColumn column in grid.Columns) {
                if (!column.IsUnbound || string.IsNullOrEmpty(column.FieldName)) {
                    continue;
                }
                columns.Add(new UnboundColumnInfo(column.FieldName, column.UnboundType, false, column.UnboundExpression));
            }
            return columns.Count > 0 ? columns : null;
        }
        /// <summary>
        /// Forwarded to the grid by column name and list-source row.
        /// </summary>
        object IDataControllerData.GetUnboundData(int listSourceRow1, DataColumnInfo column, object value) {
            return grid.RaiseGetCustomUnboundColumnData(column.Name, listSourceRow1, value);
        }
        void IDataControllerData.SetUnboundData(int listSourceRow1, DataColumnInfo column, object value) {
            grid.RaiseSetCustomUnboundColumnData(column.Name, listSourceRow1, value);
        }
        bool IDataControllerData2.HasUserFilter { get { return grid.HasUserFilter; } }
        bool IDataControllerData2.CanUseFastProperties {
            // Fast properties are turned off on iOS.
            get { return !ON.iOS; }
        }
        bool? IDataControllerData2.IsRowFit(int listSourceRow, bool fit) {
            return grid.RaiseCustomRowFilter(listSourceRow, fit);
        }
        /// <summary>
        /// Lists bound columns whose field name contains a dot and is not already a data column,
        /// such as "Address.City", so the controller can add them as complex columns.
        /// </summary>
        ComplexColumnInfoCollection IDataControllerData2.GetComplexColumns() {
            ComplexColumnInfoCollection list = new ComplexColumnInfoCollection();
            foreach (IDataGrid.IColumn column in grid.Columns) {
                if (column.IsUnbound) {
                    continue;
                }
                if (column.FieldName.Contains(".") && data.Columns[column.FieldName] == null)
                    list.Add(column.FieldName);
            }
            return list;
        }
        PropertyDescriptorCollection IDataControllerData2.PatchPropertyDescriptorCollection(PropertyDescriptorCollection collection) {
            return collection;
        }
        void IDataControllerData2.SubstituteFilter(SubstituteFilterEventArgs args) {
        }
        IBoundControl IDataControllerValidationSupport.BoundControl {
            get { return null; }
        }
        void IDataControllerValidationSupport.OnBeginCurrentRowEdit() { }
        void IDataControllerValidationSupport.OnControllerItemChanged(ListChangedEventArgs e) { }
        void IDataControllerValidationSupport.OnCurrentRowUpdated(ControllerRowEventArgs e) {
        }
        void IDataControllerValidationSupport.OnEndNewItemRow() { }
        /// <summary>
        /// The message is kept for SetCellValue to return and is also raised on the grid.
        /// </summary>
        void IDataControllerValidationSupport.OnPostCellException(ControllerRowCellExceptionEventArgs e) {
            validationError = e.Exception.Message;
            grid.RaiseValidationError(e.Exception.Message);
        }
        void IDataControllerValidationSupport.OnPostRowException(ControllerRowExceptionEventArgs e) { }
        void IDataControllerValidationSupport.OnStartNewItemRow() { }
        void IDataControllerValidationSupport.OnValidatingCurrentRow(ValidateControllerRowEventArgs e) { }
    }
}
