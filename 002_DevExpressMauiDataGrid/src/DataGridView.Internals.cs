/*
 * Internal plumbing of the grid view: applying editor results, keeping total and group summaries
 * in step with their collections and item properties, deciding whether rows may be dragged and
 * dropped and moving them, and exposing the grid to the data layer and native view through
 * explicit interface members. Those members mostly translate visible indexes into row handles
 * before calling grid members. A cell write passes through type conversion, the ValidateCell event
 * and the data provider in that order, and a locker makes one refused edit raise one validation
 * error. Selection is delegated to strategy objects: a single-row strategy keeps
 * SelectedRowHandle, SelectedItem and the data controller aligned, and a none strategy forces the
 * selection empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering.Exceptions;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Internals;
using DevExpress.Data;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Core;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Handlers;
using System.Collections.Concurrent;
using Microsoft.Maui.Controls;
using DevExpress.Data.Filtering;
namespace DevExpress.Maui.DataGrid;
public partial class DataGridView : View, IDataGrid, IAppearanceOwner, IGridDataProvider, ICellDataProvider {
	static class MasterDetailHelper {
		static System.Reflection.FieldInfo columnField;
		static Type dataColumnPropertyDescriptorType;
		/// <summary>
		/// Resolved by name from the System.Data assembly and cached; Assembly.GetType returns null
		/// when no such type exists, in which case no descriptor matches and GetCaption returns
		/// null.
		/// </summary>
		static Type DataColumnPropertyDescriptorType { get { if (dataColumnPropertyDescriptorType == null) dataColumnPropertyDescriptorType = typeof(System.Data.DataColumn).Assembly.GetType("System.Data.DataColumnPropertyDescriptor"); return dataColumnPropertyDescriptorType; } }
		public static string GetCaption(DataColumnInfo columnInfo) {
			var pd = columnInfo.PropertyDescriptor;
			if (pd.GetType() == DataColumnPropertyDescriptorType) {
				System.Data.DataColumn column = null;
				if (columnField == null)
					columnField = DevExpress.Utils.Helpers.NativeField.Ensure(DataColumnPropertyDescriptorType, "column", "Column");
				// If the field lookup yields null, no column is read and null is returned.
				if (columnField != null)
					column = columnField.GetValue(pd) as System.Data.DataColumn;
				if (column != null) {
					var columnCaptionPropertyDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(column)["Caption"];
					// ShouldSerializeValue is false when Caption is still at its default, so only
					// an explicitly set caption is reported and callers otherwise fall back to
					// their own caption.
					if (columnCaptionPropertyDescriptor != null && !columnCaptionPropertyDescriptor.ShouldSerializeValue(column))
						return null;
					return column.Caption;
				}
			}
			return null;
		}
	}
	/// <summary>
	/// Only fields the editor marked as changed and whose column is not read-only are written; each
	/// error text from the data layer is stored under its field name, and the row edit is ended
	/// whether or not errors occurred.
	/// </summary>
	internal void ApplyEditorResults(EditRowViewModel editRowViewModel) {
		foreach(string fieldName in editRowViewModel.Values.Keys) {
			if(!editRowViewModel.ChangedValues.Contains(fieldName)) continue;
			if(!Columns.GetColumnByFieldName(fieldName).ActualIsReadOnly)
			{
				object value = editRowViewModel.Values[fieldName];
				string error = data.SetCellValue(editRowViewModel.RowHandle, fieldName, value);
				if(!string.IsNullOrEmpty(error)) editRowViewModel.Errors[fieldName] = error;
			}
		}
		data.EndRowEdit(editRowViewModel.RowHandle);
	}
	void SetIsEditing(bool isEditing, GridColumn column, int rowHandle, object row) {
		IsEditing = isEditing;
		EditColumn = column;
		EditRowHandle = rowHandle;
		EditItem = row;
	}
	internal bool IsTotalSummaryVisible {
		get {
			// An explicit Visible or Collapsed wins; Default shows the panel only when at least
			// one total summary exists.
			if(TotalSummaryVisibility != VisibilityState.Default) return TotalSummaryVisibility == VisibilityState.Visible;
			return TotalSummaries.Count > 0;
		}
	}
	void OnTotalSummaryItemAdding(object sender, GridColumnSummary summary) {
		// Each added summary is parented to the grid and given its binding context so its bindings
		// resolve; the property subscription is undone in the matching Removing handler.
		summary.Parent = this;
		summary.BindingContext = BindingContext;
		summary.PropertyChanged += OnTotalSummaryItemPropertyChanged;
	}
	void OnTotalSummaryItemRemoving(object sender, GridColumnSummary summary) {
		summary.Parent = null;
		summary.PropertyChanged -= OnTotalSummaryItemPropertyChanged;
	}
	void OnGroupSummaryItemAdding(object sender, GridColumnSummary summary) {
		summary.Parent = this;
		summary.BindingContext = BindingContext;
		summary.PropertyChanged += OnGroupSummaryItemPropertyChanged;
	}
	void OnGroupSummaryItemRemoving(object sender, GridColumnSummary summary) {
		summary.Parent = null;
		summary.PropertyChanged -= OnGroupSummaryItemPropertyChanged;
	}
	void OnTotalSummariesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
		// The panel only needs a relayout when the count moves to or from zero: either the
		// collection is now empty, or every current item is a new one, e.g. adding 1 item to an
		// empty collection gives NewItems.Count 1 equal to Count 1.
		bool requireToUpdatePanel = TotalSummaries.Count == 0 || e.NewItems?.Count == TotalSummaries.Count;
		UpdateTotalSummaries(requireToUpdatePanel);
	}
	void OnGroupSummariesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
		UpdateGroupSummaries();
	}
	void OnGroupSummaryItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
		// Only a change of SummaryValue resets the group summaries and rebuilds the native view.
		if(e.PropertyName == "SummaryValue") UpdateGroupSummaries();
	}
	void OnTotalSummaryItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
		// Type, FieldName and IgnoreNullValues change the computed value, so the data layer
		// recalculates; DisplayFormat only changes text, so only the native display is refreshed;
		// other properties are ignored.
		switch(e.PropertyName) {
			case "Type":
			case "FieldName":
			case "IgnoreNullValues":
				data.ResetTotalSummaries();
				break;
			case "DisplayFormat":
				UpdateTotalSummariesInNative();
				break;
		}
	}
	internal void UpdateTotalSummariesInNative() {
		GridView?.UpdateTotalSummaries();
	}
	void UpdateGroupSummaries() {
		data.ResetGroupSummaries();
		GridView?.Rebuild();
	}
	internal void UpdateGroupSummaryValue(int rowHandle) {
		UpdateRow(rowHandle);
	}
	void UpdateTotalSummaryPanel() {
		GridView?.UpdateTotalSummaryPanel();
	}
	void UpdateTotalSummaries(bool updatePanel) {
		// A collapsed panel shows nothing, so recalculation is skipped until the panel is shown again;
		// with Visible the panel is already shown and only Default depends on the summary count.
		if(TotalSummaryVisibility == VisibilityState.Collapsed) return;
		data.ResetTotalSummaries();
		if(updatePanel && TotalSummaryVisibility == VisibilityState.Default) GridView?.UpdateTotalSummaryPanel();
	}
	/// <summary>
	/// Yields one display string per summary bound to the column's field, in TotalSummaries order;
	/// a null column or no matching summaries give an empty list.
	/// </summary>
	List<string> GetTotalSummariesCollection(GridColumn column) {
		List<string> result = new List<string>();
		if(column == null) return result;
		var totalSummary = GetTotalSummaryForColumn(column);
		if(totalSummary == null || totalSummary.Count == 0) return result;
		foreach(GridColumnSummary summary in totalSummary) {
			var summaryData = summary.GetDataSummary();
			result.Add(DisplayTextHelper.Instance.GetTotalSummaryString(column.DisplayFormat, summaryData, summaryData.GetSummaryValue(), GridLocalizer.GetString(GridStringId.TotalSummaryDisplayFormat), GetSummaryCaption(summaryData.Type), column.ActualCaption));
		}
		return result;
	}
	static string GetSummaryCaption(DataSummaryType type) {
		// The string id is built from the summary type's name, e.g. Sum becomes
		// Caption_SummarySum; Enum.Parse throws if no such member exists.
		return GridLocalizer.GetString(Enum.Parse<GridStringId>("Caption_Summary" + type));
	}
	internal TotalSummaryData GetTotalSummaryModel(int columnVisibleIndex) {
		TotalSummaryData result = new TotalSummaryData();
		GridColumn column = GetColumnByVisibleIndex(columnVisibleIndex);
		// With no column at that visible index, an empty model with Column unset is returned.
		if(column == null) return result;
		result.Column = column;
		result.Summary = GetTotalSummaryDisplayText(column);
		return result;
	}
	List<GridColumnSummary> GetTotalSummaryForColumn(GridColumn column) {
		List<GridColumnSummary> result = new List<GridColumnSummary>();
		if(TotalSummaries == null || column == null) return result;
		string fieldName = column.FieldName;
		foreach(GridColumnSummary summary in TotalSummaries)
			if(summary.FieldName == fieldName) result.Add(summary);
		return result;
	}
	internal void UpdateTotalSummaryValues() {
		// Pulls each summary's current value from the data layer and forces it into the summary's
		// internal data object.
		foreach(GridColumnSummary summary in TotalSummaries) {
			DataSummary internalSummary = summary.GetDataSummary();
			object value = data.GetTotalSummaryValue(summary);
			internalSummary.SetSummaryValueForce(value);
		}
	}
	internal bool CanDragRow(int visibleIndex) {
		// A drag needs AllowDragDropRows, a data row rather than a group row, and approval from
		// the drag event raised by RaiseDragRow.
		if(!AllowDragDropRows) return false;
		int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		if(IsGroupRow(rowHandle)) return false;
		return RaiseDragRow(rowHandle);
	}
	internal bool CanDropRow(int fromVisibleIndex, int visibleIndex) {
		if(!CanDropRowCore(fromVisibleIndex, visibleIndex)) return false;
		int fromRowHandle = GetRowHandleByVisibleIndex(fromVisibleIndex);
		int toRowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		return RaiseDragRowOver(fromRowHandle, toRowHandle);
	}
	bool CanDropRowCore(int fromVisibleIndex, int visibleIndex) {
		// When the grid is sorted or grouped and sorted drops are not allowed, a row may move only
		// between rows with equal sort and group values, which keeps the order consistent; the
		// first visible position is always refused while grouped.
		if(!AllowDragDropSortedRows && (data.IsSorted || data.IsGrouped)) {
			if(!HasRowsSameSortValues(fromVisibleIndex, visibleIndex))
				return false;
		}
		if(data.IsGrouped && visibleIndex == 0) return false;
		return true;
	}
	bool HasRowsSameSortValues(int fromVisibleIndex, int visibleIndex) {
		Dictionary<string, object> fromValues = GetSortColumnValues(GetRowHandleByVisibleIndex(fromVisibleIndex));
		Dictionary<string, object> toValues = GetSortColumnValues(GetRowHandleByVisibleIndex(visibleIndex));
		// GetSortColumnValues returns null only when the grid is neither sorted nor grouped, and
		// the caller reaches this point only when it is one of them, so both dictionaries exist
		// and share the same keys.
		foreach(string columnName in fromValues.Keys)
			if(!object.Equals(fromValues[columnName], toValues[columnName]))
				return false;
		return true;
	}
	internal void Drop(int fromVisibleIndex, int visibleIndex) {
		int fromRowHandle = GetRowHandleByVisibleIndex(fromVisibleIndex);
		int toRowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		// Dropping a row on its own position skips the DropRow event and the move, but completion
		// is still raised, so it fires once for every drag that ends here.
		if(fromVisibleIndex != visibleIndex) {
			bool dropped = RaiseDropRow(fromRowHandle, toRowHandle);
			if(dropped) MoveRowCore(fromRowHandle, toRowHandle);
		}
		RaiseCompleteRowDragDrop(fromRowHandle, toRowHandle);
	}
	internal void MoveRowCore(int sourceRowHandle, int targetRowHandle) {
		int valuesRowHandle = GetTargetValuesRowHandle(sourceRowHandle, targetRowHandle);
		// With sorted drops allowed, the sort values of the target row (or of a target group's
		// first child) go to the data layer with the move; otherwise null is passed.
		Dictionary<string, object> sortValues = AllowDragDropSortedRows ? GetSortColumnValues(valuesRowHandle) : null;
		data.MoveRow(sourceRowHandle, targetRowHandle, sortValues);
	}
	int GetTargetValuesRowHandle(int sourceRowHandle, int targetRowHandle) {
		// For a group row target the group's first child is used, shifted down by one when the
		// source lies at or after it, e.g. source 7 and first child 5 give 4.
		if(!IsGroupRow(targetRowHandle)) return targetRowHandle;
		int firstChildRow = GetChildRowHandle(targetRowHandle, 0);
		if(sourceRowHandle >= firstChildRow) firstChildRow--;
		return firstChildRow;
	}
	Dictionary<string, object> GetSortColumnValues(int rowHandle) {
		// Keys are the field names of every column whose SortIndex is not -1, plus the group
		// column's field, which overwrites an equal key.
		if(!data.IsSorted && !data.IsGrouped) return null;
		var result = new Dictionary<string, object>();
		foreach(GridColumn column in Columns) {
			if(column.SortIndex == -1) continue;
			result[column.FieldName] = GetCellValue(rowHandle, column);
		}
		if(GroupColumn != null)
			result[GroupColumn.FieldName] = GetCellValue(rowHandle, GroupColumn);
		return result;
	}
	/// <summary>
	/// Most IDataGrid members forward to grid members; IsLocked is always false, OnListChanged does
	/// nothing, UpdateRowsOrScheduleRebuild just updates rows and UpdateVisibleColumns ignores its
	/// flag.
	/// </summary>
	CriteriaOperator IDataGrid.FilterCriteria { get => Filter.ActualFilterExpression; }
	bool IDataGrid.IsLoaded { get => IsInitialized; }
	IEnumerable<IDataGrid.IGroupSummary> IDataGrid.GroupSummaries { get => GroupSummaries; }
	IEnumerable<IDataGrid.ITotalSummary> IDataGrid.TotalSummaries { get => TotalSummaries; }
	IDataGrid.IColumn IDataGrid.GroupColumn { get => GroupColumn; }
	IEnumerable<IDataGrid.IColumn> IDataGrid.Columns { get => Columns; }
	bool IDataGrid.HasUserFilter { get => HasUserFilter; }
	void IDataGrid.CloseEditor(bool applyChanges) { CloseEditor(applyChanges); }
	void IDataGrid.CloseEditorOnUpdateRows() { CloseEditorOnUpdateRows(); }
	IDataGrid.IColumn IDataGrid.GetColumnByFieldName(string fieldName) { return Columns[fieldName]; }
	string IDataGrid.GetDisplayText(object value, int rowHandle, string fieldName) { return GetCellDisplayText(value, rowHandle, fieldName); }
	bool IDataGrid.IsLocked() => false;
	void IDataGrid.OnDataControllerSelectionChanged() { OnDataControllerSelectionChanged(); }
	string[] IDataGrid.GetOutlookLocalizedGroupIntervals() {
		// The localized interval names come as one semicolon-separated string and are split into
		// an array.
		return GridLocalizer.GetString(GridStringId.GridOutlookIntervals).Split(new char[] { ';' });
	}
	void IDataGrid.RaiseCalculateCustomSummary(DevExpress.Data.CustomSummaryEventArgs e) { RaiseCustomSummary(e); }
	bool? IDataGrid.RaiseCustomColumnGroup(IDataGrid.IColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2) { return RaiseCustomColumnGroup((GridColumn)column, sourceIndex1, sourceIndex2, value1, value2); }
	int? IDataGrid.RaiseCustomColumnSort(IDataGrid.IColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2) { return RaiseCustomColumnSort((GridColumn)column, sourceIndex1, sourceIndex2, value1, value2); }
	bool IDataGrid.RaiseCustomRowFilter(int listSourceRow, bool fit) { return RaiseCustomRowFilter(listSourceRow, GetRowItemBySourceIndex(listSourceRow), fit); }
	object IDataGrid.RaiseGetCustomUnboundColumnData(string fieldName, int sourceIndex, object value) { return RaiseGetCustomUnboundColumnData(fieldName, sourceIndex, value); }
	void IDataGrid.RaiseSetCustomUnboundColumnData(string fieldName, int sourceIndex, object value) { RaiseSetCustomUnboundColumnData(fieldName, sourceIndex, value); }
	/// <summary>
	/// While SetCellValueWithValidation holds the locker, errors reported here by the data layer
	/// are suppressed.
	/// </summary>
	void IDataGrid.RaiseValidationError(string errorContent) { validationErrorLocker.DoIfNotLocked(() => RaiseValidationError(errorContent)); }
	void IDataGrid.OnDataColumnsChanged() { OnDataColumnsChanged(); }
	void IDataGrid.UpdateHeaders() { UpdateHeaders(); }
	void IDataGrid.UpdateRow(int controllerRowHandle) { UpdateRow(controllerRowHandle); }
	void IDataGrid.UpdateRows() { UpdateRows(); }
	void IDataGrid.UpdateRowsOrScheduleRebuild() { UpdateRows(); }
	void IDataGrid.UpdateTotalSummariesInNative() { UpdateTotalSummariesInNative(); }
	void IDataGrid.UpdateTotalSummaryValues() { UpdateTotalSummaryValues(); }
	void IDataGrid.UpdateVisibleColumns(bool x) { UpdateVisibleColumns(); }
	void IDataGrid.OnListChanged(ListChangedEventArgs e) { }
	void IAppearanceOwner.OnAppearanceChanged(bool isThemeChanged) {
		// An appearance change first force-closes any open editor, then forwards to each swipe
		// item and refreshes the native view when the handler is a DataGridViewHandler.
		ForceCloseEditor();
		if(SwipeItems != null) {
			foreach(SwipeItem i in SwipeItems) {
				(i as IAppearanceOwner).OnAppearanceChanged(isThemeChanged);
			}
		}
		(Handler as DataGridViewHandler)?.UpdateNativeView();
	}
	int IGridDataProvider.VisibleRowCount { get => VisibleRowCount; }
	Type IGridDataProvider.GetColumnType(string fieldName) {
		GridColumn column = Columns[fieldName];
		if(column != null)
			return column.GetColumnDataType();
		// Unknown fields report object, so ConvertToColumnType passes any value for them through
		// unchanged.
		return typeof(object);
	}
	bool IGridDataProvider.IsGroupRow(int visibleIndex) {
		int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		return IsGroupRow(rowHandle);
	}
	/// <summary>
	/// Reuses cachedData when one is passed and allocates only when it is null; GroupColumn is
	/// dereferenced, so it must be set whenever a valid handle arrives here.
	/// </summary>
	GroupRowData IGridDataProvider.GetGroupRowData(int visibleIndex, GroupRowData cachedData) {
		int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		if(rowHandle == InvalidRowHandle) return null;
		IReadOnlyList<DataSummary> groupSummaries = data.GetGroupSummaries(rowHandle);
		// The group row data takes the collapsed state.
		bool collapsed = data.IsGroupCollapsed(rowHandle);
		string format = GetGroupSummariesDisplayText(rowHandle, groupSummaries);
		string groupText = GetGroupDisplayText(rowHandle, out object groupValue);
		string groupColumnCaption = GroupColumn.ActualCaption;
		// The column's own GroupCaptionDisplayFormat wins; null or empty falls back to the
		// localized default.
		string displayFormat = string.IsNullOrEmpty(GroupColumn.GroupCaptionDisplayFormat) ? GridLocalizer.GetString(GridStringId.GroupCaptionDisplayFormat) : GroupColumn.GroupCaptionDisplayFormat;
		if(cachedData == null)
			cachedData = new GroupRowData(this);
		cachedData.Set(rowHandle, groupColumnCaption, groupValue, groupText, displayFormat, format, collapsed, groupSummaries, ((IDataGrid.IColumn)GroupColumn).GroupInterval);
		return cachedData;
	}
	object IGridDataProvider.GetCellValue(string fieldName, int visibleIndex) {
		return GetCellValue(fieldName, visibleIndex);
	}
	string IGridDataProvider.GetCellDisplayText(string fieldName, int visibleIndex) {
		int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		return GetCellDisplayText(rowHandle, fieldName);
	}
	string IGridDataProvider.GetDisplayText(object value, string fieldName, int visibleIndex) {
		int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		return GetCellDisplayText(value,rowHandle, fieldName);
	}
	string IGridDataProvider.SetCellValue(string fieldName, int visibleIndex, object value) {
		return SetCellValueWithValidation(fieldName, visibleIndex, value);
	}
	string IGridDataProvider.GetCellErrorText(string fieldName, int visibleIndex) {
		return GetCellError(fieldName, visibleIndex);
	}
	bool IGridDataProvider.IsDataObjectSupportValidation() {
		// Only the row at handle 0 is checked, and its answer stands for every row.
		object row = data.GetRow(0);
		return row is IDataErrorInfo;
	}
	string[] IGridDataProvider.GetTotalSummary(int columnVisibleIndex) {
		return GetTotalSummariesCollection(GetColumnByVisibleIndex(columnVisibleIndex)).ToArray();
	}
	object ICellDataProvider.GetValue(string fieldName, int visibleIndex) {
		return GetCellValue(fieldName, visibleIndex);
	}
	string ICellDataProvider.SetValue(string fieldName, int visibleIndex, object value) {
		return SetCellValueWithValidation(fieldName, visibleIndex, value);
	}
	string ICellDataProvider.GetError(string fieldName, int visibleIndex) {
		return GetCellError(fieldName, visibleIndex);
	}
	internal string GetCellError(string fieldName, int visibleIndex) {
		// Errors come from IDataErrorInfo on the row object, and only for bound columns; unbound
		// columns and rows without the interface report null.
		int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		object row = data.GetRow(rowHandle);
		IDataErrorInfo dataErrorInfo = row as IDataErrorInfo;
		if(dataErrorInfo != null)
			return Columns[fieldName].UnboundType == UnboundDataType.NoBound ? dataErrorInfo[fieldName] : null;
		return null;
	}
	object GetCellValue(string fieldName, int visibleIndex) {
		object result = GetCellValue(GetRowHandleByVisibleIndex(visibleIndex), fieldName);
		GridColumn column = Columns[fieldName];
		string imgStr;
		// For image columns a string value is converted to an image source through the converter;
		// any other value is returned unchanged.
		if(column is ImageColumn && (imgStr = result as string) != null) {
			return imageSourceConverter.ConvertFromInvariantString(imgStr);
		}
		return result;
	}
	string SetCellValueWithValidation(string fieldName, int visibleIndex, object value) {
		// The auto filter row takes the value as a filter and returns null without validation; for
		// other rows, conversion, the ValidateCell event and the write run in that order, and the
		// first non-empty message stops the chain.
		string result;
		int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
		if(rowHandle == AutoFilterRowHandle) {
			GridColumn column = Columns[fieldName];
			column?.ApplyAutoFilterValue(value, true);
			return null;
		}
		object convertedValue = null;
		result = ConvertToColumnType(value, fieldName, ref convertedValue);
		if(string.IsNullOrEmpty(result)) {
			result = RaiseValidateCell(convertedValue, fieldName, rowHandle);
			if(string.IsNullOrEmpty(result)) {
				validationErrorLocker.DoLockedAction(() => result = SetCellValueCore(rowHandle, fieldName, convertedValue));
			}
		}
		// The write runs with the locker held, so the data provider does not raise its error too:
		// one refused edit raises one event, here, and its text is returned to the caller.
		validationErrorLocker.DoIfNotLocked(() => {
			if(!string.IsNullOrEmpty(result)) RaiseValidationError(result);
		});
		return result;
	}
	string GetDisplayFormatByFieldName(string fieldName) {
		// Only visible columns are searched, so a hidden or unknown field yields an empty string.
		foreach(GridColumn column in VisibleColumns) {
			if(column.FieldName == fieldName) {
				return column.DisplayFormat;
			}
		}
		return string.Empty;
	}
	string GetCaptionByFieldName(string fieldName) {
		// Searches visible columns only, returning the first match's Caption; a hidden or unknown
		// field gives an empty string.
		foreach(GridColumn column in VisibleColumns) {
			if(column.FieldName == fieldName) {
				return column.Caption;
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// Returns an error text instead of throwing, and null when convertedValue is ready; nullable
	/// types are unwrapped, e.g. "5" for an int? column becomes 5 through Convert.ChangeType, while
	/// null passes through as is.
	/// </summary>
	string ConvertToColumnType(object value, string fieldName, ref object convertedValue) {
		try {
			Type dataType = ((IGridDataProvider)this).GetColumnType(fieldName);
			dataType = Nullable.GetUnderlyingType(dataType) ?? dataType;
			if(value == null || dataType.IsAssignableFrom(value.GetType().GetTypeInfo())) {
				convertedValue = value;
				return null;
			}
			convertedValue = System.Convert.ChangeType(value, dataType);
			return null;
		}
		catch(Exception e) {
			return ExceptionValidationMessageHelper.GetMessage(e);
		}
	}
	bool IAppearanceOwner.IsLoaded { get => IsLoaded; }
	#region Selection 
	/// <summary>
	/// The grid holds one strategy and routes changes of SelectedItem and SelectedRowHandle,
	/// explicit handle settings and resets through it.
	/// </summary>
	abstract class SelectionStrategyBase {
		protected DataGridView DataGridView {
			get;
			set;
		}
		public SelectionStrategyBase(DataGridView dataGridView) {
			this.DataGridView = dataGridView;
		}
		public abstract void OnSelectedItemChanged(object newValue);
		public abstract void OnSelectedRowHandleChanged(int newValue);
		public abstract void SetSelectedRowHandle(int rowHandle);
		public abstract void ResetSelection();
	}
	class SelectionStrategySingle : SelectionStrategyBase {
		public SelectionStrategySingle(DataGridView dataGridView) : base(dataGridView) {
		}
		public override void OnSelectedItemChanged(object newValue) {
			// Changes before initialization are ignored; a null item while the auto filter row is
			// selected only clears the item, and an item already matching the selected row needs
			// no search.
			if(!DataGridView.IsInitialized) return;
			if(newValue == null && DataGridView.SelectedRowHandle == AutoFilterRowHandle) {
				DataGridView.SelectedItem = null;
				return;
			}
			if(DataGridView.SelectedItem != null && DataGridView.SelectedItem == DataGridView.GetRowItem(DataGridView.SelectedRowHandle)) return;
			DataGridView.SelectedRowHandle = DataGridView.FindRowHandle(newValue);
			// An item not found in the grid leaves the handle invalid, and the item is cleared to
			// match.
			if(DataGridView.SelectedRowHandle == InvalidRowHandle) DataGridView.SelectedItem = null;
		}
		public override void OnSelectedRowHandleChanged(int newValue) {
			if(!DataGridView.IsInitialized) return;
			// SelectionChanged is raised only when the source index differs from the cached one,
			// so a new handle for the same source row, e.g. after resorting, raises nothing.
			DataGridView.data.SelectedRowHandle = newValue;
			DataGridView.UpdateSelectedItem();
			int selectedRowSourceIndex = DataGridView.GetRowSourceIndex(newValue);
			if(selectedRowSourceIndex != DataGridView.selectedRowSourceIndex) {
				DataGridView.selectedRowSourceIndex = selectedRowSourceIndex;
				DataGridView.RaiseSelectionChanged();
			}
			DataGridView.GridView?.SetFocusedRowIndex(DataGridView.GetRowVisibleIndex(newValue));
		}
		public override void SetSelectedRowHandle(int rowHandle) {
			DataGridView.SelectedRowHandle = rowHandle;
		}
		public override void ResetSelection() {
			// After a reset the default is row 0 when AllowInitiallySelectedRow is set, otherwise
			// none; when the handle already equals it, reassigning an equal value would bring no
			// change, so SelectedItem is refreshed directly. An empty grid always ends with the
			// invalid handle.
			if(!DataGridView.IsInitialized) return;
			DataGridView.data.ResetSelection();
			if(DataGridView.VisibleRowCount > 0) {
				int defaultSelectedRowHandle = DataGridView.AllowInitiallySelectedRow ? 0 : InvalidRowHandle;
				if(DataGridView.SelectedRowHandle == defaultSelectedRowHandle) {
					DataGridView.UpdateSelectedItem();
				}
				else {
					DataGridView.SelectedRowHandle = defaultSelectedRowHandle;
				}
			}
			else {
				DataGridView.SelectedRowHandle = InvalidRowHandle;
			}
		}
	}
	class SelectionStrategyNone : SelectionStrategyBase {
		/// <summary>
		/// Constructing it clears the selection at once and raises SelectionChanged; afterwards
		/// every attempt to set the item or handle is reset back, and SetSelectedRowHandle is
		/// ignored.
		/// </summary>
		public SelectionStrategyNone(DataGridView dataGridView) : base(dataGridView) {
			DataGridView.SelectedRowHandle = InvalidRowHandle;
			DataGridView.SelectedItem = null;
			DataGridView.RaiseSelectionChanged();
			DataGridView.GridView?.SetFocusedRowIndex(InvalidRowHandle);
		}
		public override void OnSelectedItemChanged(object newValue) {
			DataGridView.SelectedItem = null;
		}
		public override void OnSelectedRowHandleChanged(int newValue) {
			DataGridView.SelectedRowHandle = InvalidRowHandle;
		}
		public override void SetSelectedRowHandle(int rowHandle) {
		}
		public override void ResetSelection() {
			DataGridView.data.ResetSelection();
		}
	}
	#endregion
}
