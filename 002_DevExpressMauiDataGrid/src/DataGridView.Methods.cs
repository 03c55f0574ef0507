/*
 * Implements the grid control's public and internal operations. Row, group, cell, summary and
 * filter requests go to the data provider built in the constructor. Resulting changes are pushed
 * to an optional native view wrapper. The constructor hooks the column, swipe-item and summary
 * collections, so added items gain this grid as parent plus its binding context, and removed items
 * lose the parent. No data is bound until Initialize runs, which OnParentSet calls once the
 * control has a parent. Calls into GridView use null-conditional access, so they do nothing while
 * no native view is attached.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid;
public partial class DataGridView : View, IDataGrid, IAppearanceOwner, IGridDataProvider, ICellDataProvider {
    int selectedRowSourceIndex = -1;

    /// <summary>
    /// Collections are created and hooked before anything reads them. The data provider is built
    /// before the sorting manager, which takes it as an argument, and before InitFiltering. The
    /// sorting manager made here sees IsInitialized as false, and Initialize replaces it later.
    /// </summary>
    public DataGridView() {
        Columns = new GridColumnCollection();
        VisibleColumns = new List<GridColumn>();
        Columns.ItemAdding += OnColumnAdding;
        Columns.ItemRemoving += OnColumnRemoving;
        // The handler takes no arguments, so the lambda drops the sender and event args.
        Columns.CollectionChanged += (s, e) => OnColumnsCollectionChanged(); 
        Columns.ColumnPropertyChanged += OnColumnPropertyChanged;
        StartSwipeItems = new SwipeItemCollection();
        EndSwipeItems = new SwipeItemCollection();
        StartSwipeItems.ItemAdding += OnStartSwipeItemAdding;
        StartSwipeItems.ItemRemoving += OnSwipeItemRemoving;
        StartSwipeItems.CollectionChanged += OnSwipeItemsCollectionChanged;
        EndSwipeItems.ItemAdding += OnEndSwipeItemAdding;
        EndSwipeItems.ItemRemoving += OnSwipeItemRemoving;
        EndSwipeItems.CollectionChanged += OnSwipeItemsCollectionChanged;
        TotalSummaries = new();
        GroupSummaries = new();
        TotalSummaries.ItemAdding += OnTotalSummaryItemAdding;
        TotalSummaries.ItemRemoving += OnTotalSummaryItemRemoving;
        TotalSummaries.CollectionChanged += OnTotalSummariesCollectionChanged;
        GroupSummaries.ItemAdding += OnGroupSummaryItemAdding;
        GroupSummaries.ItemRemoving += OnGroupSummaryItemRemoving;
        GroupSummaries.CollectionChanged += OnGroupSummariesCollectionChanged;
        ActualAppearance = new DataGridViewActualAppearance(this);
        // Each grid gets its own fresh instance of every appearance object through its bindable
        // property.
        SetValue(SwipeItemAppearanceProperty, new SwipeItemAppearance());
        SetValue(ColumnHeaderAppearanceProperty, new ColumnHeaderAppearance());
        SetValue(GroupRowAppearanceProperty, new GroupRowAppearance());
        SetValue(TotalSummaryAppearanceProperty, new TotalSummaryAppearance());
        SetValue(CellAppearanceProperty, new CellAppearance());
        UpdateSelectionStrategy();
#pragma warning disable BL0005 
        data = new Core.Internal.DataGridDataProvider(this);
        // The new provider starts with the grid's current AutoExpandAllGroups value. Without this
        // copy, it would ignore a value set earlier.
        data.AutoExpandAllGroups = AutoExpandAllGroups;
        SortingColumnManager = SortingColumnManager.Create(Columns, data, SortMode, IsInitialized);
        InitFiltering();
    }
    #region Properties
    public GridColumnCollection Columns { get; }
    public IReadOnlyList<GridColumn> VisibleColumns { get; private set; }
    public SummaryCollection TotalSummaries { get; }
    public SummaryCollection GroupSummaries { get; }
    public SwipeItemCollection StartSwipeItems { get; }
    public SwipeItemCollection EndSwipeItems { get; }
    /// <summary>
    /// Yields the start items first, then the end items.
    /// </summary>
    internal IEnumerable<SwipeItem> SwipeItems => StartSwipeItems?.Concat(EndSwipeItems);
    public bool IsInitialized { get; private set; }
    public bool IsGrouped => data.IsGrouped;
    public int GroupCount => data.GroupRowCount;

    public int VisibleRowCount => data.VisibleRowCount;
    public DataGridViewActualAppearance ActualAppearance { get; }

    internal GridColumn GroupColumn => SortingColumnManager?.GroupColumn;
    bool HasUnboundColumns => Columns.Any(x => x.IsUnbound);
    /// <summary>
    /// Replacing the manager disposes the previous one. Assigning the instance already held returns
    /// early, so the live manager is not disposed.
    /// </summary>
    SortingColumnManager SortingColumnManager {
        get { return sortingColumnManager; }
        set {
            if(sortingColumnManager == value) return;
            if(sortingColumnManager != null)
                sortingColumnManager.Dispose();
            sortingColumnManager = value;
        }
    }

    internal GridViewWrapper GridView { get; private set; }
    #endregion
    #region Public Methods
    ImageSourceConverter imageSourceConverter = new ImageSourceConverter();
    Locker validationErrorLocker = new Locker();

    /// <summary>
    /// Passing null drops the wrapper, which turns every later GridView call into a no-op.
    /// </summary>
    internal void SetGridView(IGridView gridView) {
        GridView = gridView != null ? new GridViewWrapper(this, gridView) : null;
    }

    public object GetRowItem(int rowHandle) {
        return data.GetRow(rowHandle);
    }

    public object GetRowItemBySourceIndex(int sourceIndex) {
        return data.GetRowBySourceIndex(sourceIndex);
    }

    public int GetRowHandle(int sourceIndex) {
        return data.GetRowHandle(sourceIndex);
    }

    public int GetRowSourceIndex(int rowHandle) {
        return data.GetSourceRowIndex(rowHandle);
    }

    /// <summary>
    /// While the auto-filter row is shown, its handle doubles as its visible index and bypasses the
    /// provider. For example, passing AutoFilterRowHandle returns it unchanged. Any other index is
    /// mapped by the provider.
    /// </summary>
    public int GetRowHandleByVisibleIndex(int visibleIndex) {
        if (ShowAutoFilterRow && visibleIndex == AutoFilterRowHandle) {
            return AutoFilterRowHandle;
        }
        return data.GetRowHandleByVisibleIndex(visibleIndex);
    }

    /// <summary>
    /// Mirrors GetRowHandleByVisibleIndex. While the auto-filter row is shown, its handle maps to
    /// itself instead of going through the provider.
    /// </summary>
    public int GetRowVisibleIndex(int rowHandle) {
        if (ShowAutoFilterRow && rowHandle == AutoFilterRowHandle) {
            return AutoFilterRowHandle;
        }
        return data.GetVisibleIndexByRowHandle(rowHandle);
    }

    public int GetParentRowHandle(int rowHandle) {
        return data.GetParentRowHandle(rowHandle);
    }

    public int FindRowHandle(string fieldName, object value) {
        return data.FindRowByValue(fieldName, value);
    }

    public int FindRowHandle(object item) {
        return data.FindRow(item);
    }

    public int FindRowHandle(Predicate<object> predicate) {
        return data.FindRow(predicate);
    }

    public bool IsGroupRow(int rowHandle) {
        return data.IsGroupRow(rowHandle);
    }

    public bool IsGroupCollapsed(int groupRowHandle) {
        return data.IsGroupCollapsed(groupRowHandle);
    }

    public int GetChildRowCount(int groupRowHandle) {
        return data.GetChildRowCount(groupRowHandle);
    }

    public int GetChildRowHandle(int groupRowHandle, int childIndex) {
        return data.GetChildRowHandle(groupRowHandle, childIndex);
    }

    public object GetGroupValue(int groupRowHandle) {
        return data.GetGroupRowValue(groupRowHandle);
    }

    /// <summary>
    /// With events on, a false result from the expanding event cancels everything, including the
    /// focus update. The focused row index is refreshed afterwards because expanding shifts the
    /// visible positions of the rows below.
    /// </summary>
    public void ExpandGroupRow(int rowHandle, bool raiseEvents = true) {
        if(raiseEvents) {
            if(!RaiseGroupExpanding(rowHandle)) return;
            data.ExpandGroupRow(rowHandle);
            RaiseGroupExpanded(rowHandle);
        }
        else data.ExpandGroupRow(rowHandle);
        UpdateFocusedRowIndex();
    }
    public void CollapseGroupRow(int rowHandle, bool raiseEvents = true) {
        if(raiseEvents) {
            if(!RaiseGroupCollapsing(rowHandle)) return;
            data.CollapseGroupRow(rowHandle);
            RaiseGroupCollapsed(rowHandle);
        }
        else data.CollapseGroupRow(rowHandle);
        UpdateFocusedRowIndex();
    }

    /// <summary>
    /// InvalidRowHandle is passed to the events to stand for every group at once rather than one
    /// row.
    /// </summary>
    public void ExpandAllGroups(bool raiseEvents = true) {
        if(raiseEvents) {
            if(!RaiseGroupExpanding(InvalidRowHandle)) return;
            data.ExpandAllGroups();
            RaiseGroupExpanded(InvalidRowHandle);
        }
        else data.ExpandAllGroups();
        UpdateFocusedRowIndex();
    }
    public void CollapseAllGroups(bool raiseEvents = true) {
        if(raiseEvents) {
            if(!RaiseGroupCollapsing(InvalidRowHandle)) return;
            data.CollapseAllGroups();
            RaiseGroupCollapsed(InvalidRowHandle);
        }
        else data.CollapseAllGroups();
        UpdateFocusedRowIndex();
    }

    public void OpenEditor(int rowHandle, string fieldName) {
        OpenEditorCore(rowHandle, fieldName);
    }

    public bool CloseEditor(bool applyChanges) {
        return CloseEditorCore(applyChanges);
    }

    public void DeleteRow(int rowHandle) {
        data.DeleteRow(rowHandle);
    }

    /// <summary>
    /// The move is skipped when the handles are equal, when a move is already in progress, when
    /// either row is a group row, when either handle has no visible index (-1), or when
    /// CanDropRowCore rejects the drop.
    /// </summary>
    public void MoveRow(int fromRowHandle, int toRowHandle, Action completion = null) {
        if(fromRowHandle != toRowHandle && !areRowsMoving && !IsGroupRow(fromRowHandle) && !IsGroupRow(toRowHandle)) {
            var fromVisibleIndex = GetRowVisibleIndex(fromRowHandle);
            var toVisibleIndex = GetRowVisibleIndex(toRowHandle);
            if(fromVisibleIndex == -1 || toVisibleIndex == -1 || !CanDropRowCore(fromVisibleIndex, toVisibleIndex)) {
                return;
            }
            // The flag blocks new moves until the move callback has reordered the data.
            areRowsMoving = true;
            // The native view animates first. The data is reordered in the callback, inside an
            // update so the view refreshes once, and the completion runs after the flag is
            // cleared.
            // Without a native view (no renderer) there is nothing to animate: the data moves at once.
            Action move = () => {
                GridView?.BeginUpdate();
                MoveRowCore(fromRowHandle, toRowHandle);
                areRowsMoving = false;
                GridView?.EndUpdate();
                completion?.Invoke();
            };
            if(GridView == null) move();
            else GridView.MoveRow(fromVisibleIndex, toVisibleIndex, move);
        }
    }

    public object GetCellValue(int rowHandle, GridColumn column) {
        return GetCellValue(rowHandle, column.FieldName);
    }
    /// <summary>
    /// For the auto-filter row, the value comes from the first visible column with that field name,
    /// and only if it allows auto filtering. A hidden column, a missing column, or a column without
    /// auto filter gives null.
    /// </summary>
    public object GetCellValue(int rowHandle, string fieldName) {
        if(rowHandle == AutoFilterRowHandle) {
            GridColumn c = VisibleColumns.FirstOrDefault(it => it.FieldName == fieldName);
            if(c?.AllowAutoFilter ?? false) {
                return c.AutoFilterValue;
            }
            return null;
        }
        return data.GetCellValue(rowHandle, fieldName);
    }
    public void SetCellValue(int rowHandle, GridColumn column, object value) {
        SetCellValue(rowHandle, column.FieldName, value);
    }
    public void SetCellValue(int rowHandle, string fieldName, object value) {
        SetCellValueCore(rowHandle, fieldName, value);
    }
    /// <summary>
    /// Returns the provider's string result. The public SetCellValue overloads discard it.
    /// </summary>
    string SetCellValueCore(int rowHandle, string fieldName, object value) {
        return data.SetCellValue(rowHandle, fieldName, value);
    }

    /// <summary>
    /// A summary is found by its position in GroupSummaries, and the provider reads group summary
    /// values by that same position.
    /// </summary>
    public object GetGroupSummaryValue(int groupRowHandle, GridColumnSummary summaryItem) {
        var summaryIndex = GroupSummaries.IndexOf(summaryItem);
        return data.GetGroupSummaryValue(groupRowHandle, summaryIndex);
    }

    /// <summary>
    /// Total summary values come from the summary item itself, not from the data provider.
    /// </summary>
    public object GetTotalSummaryValue(GridColumnSummary summaryItem) {
        return summaryItem.SummaryValue;
    }

    /// <summary>
    /// The field name is resolved through Columns. A name that resolves to no column gives an empty
    /// string via the null check below.
    /// </summary>
    public string GetCellDisplayText(int rowHandle, string fieldName) {
        return GetCellDisplayText(rowHandle, Columns[fieldName]);
    }
    public string GetCellDisplayText(int rowHandle, GridColumn column) {
        if(column == null) return string.Empty;
        var value = GetCellValue(rowHandle, column.FieldName);
        return GetCellDisplayText(value, rowHandle, column);
    }
    internal string GetCellDisplayText(object value, int rowHandle, string fieldName) {
        return GetCellDisplayText(value, rowHandle, Columns[fieldName]);
    }
    /// <summary>
    /// Text is built in two stages: the editor helper formats the raw value, then
    /// RaiseCustomCellDisplayText gets the value and that text and returns the final string.
    /// </summary>
    internal string GetCellDisplayText(object value, int rowHandle, GridColumn column) {
        if(column == null) return string.Empty;
        var displayText = EditorDisplayTextHelper.GetDisplayText(column, value);
        return RaiseCustomCellDisplayText(column, rowHandle, value, displayText);
    }


    public string GetGroupDisplayText(int groupRowHandle) {
        return GetGroupDisplayText(groupRowHandle, out _);
    }
    /// <summary>
    /// With no group column, or for a non-group row, both the text and the coerced value are null.
    /// Otherwise the provider supplies the text and the coerced value, and the custom text event
    /// receives the coerced value.
    /// </summary>
    internal string GetGroupDisplayText(int groupRowHandle, out object coercedGroupValue) {
        if(GroupColumn == null || !IsGroupRow(groupRowHandle)) {
            coercedGroupValue = null;
            return null;
        }
        var groupDisplayValue = data.GetGroupDisplayValue(groupRowHandle, out coercedGroupValue);
        groupDisplayValue = RaiseCustomGroupDisplayText(GroupColumn, groupRowHandle, coercedGroupValue, groupDisplayValue);
        return groupDisplayValue;
    }

    internal string GetGroupSummariesDisplayText(int groupRowHandle) {
        var summaries = data.GetGroupSummaries(groupRowHandle);
        return GetGroupSummariesDisplayText(groupRowHandle, summaries);
    }
    /// <summary>
    /// Null summary values and empty strings are skipped, and the rest are joined with "; ". For
    /// example, count 3 and sum 10 give "COUNT=3; Count: SUM=10", with the wording from
    /// GridLocalizer.
    /// </summary>
    internal string GetGroupSummariesDisplayText(int groupRowHandle, IReadOnlyList<DataSummary> summaries) {
        var text = new StringBuilder();
        for(int i = 0; i < summaries.Count; i++) {
            DataSummary summary = summaries[i];
            object summaryValue = summary.GetSummaryValue();
            if(summaryValue == null)
                continue;
            // The column's display format and caption are looked up by the summary's field name.
            // The localized pattern differs for Count summaries.
            string formatFromColumn = GetDisplayFormatByFieldName(summary.FieldName);
            string columnCaption = GetCaptionByFieldName(summary.FieldName);
            string groupFormat = GridLocalizer.GetString(summary.Type == DataSummaryType.Count ? GridStringId.GroupSummaryCountDisplayFormat : GridStringId.GroupSummaryDisplayFormat);
            string summaryString = DisplayTextHelper.Instance.GetGroupSummaryString(formatFromColumn, summary.DisplayFormat, summary.FieldName, summary.Type, summaryValue, columnCaption, groupFormat, GetSummaryCaption(summary.Type));
            if(!string.IsNullOrEmpty(summaryString)) {
                if(text.Length > 0)
                    text.Append("; ");
                text.Append(summaryString);
            }
        }
        return text.ToString();
    }

    internal string GetTotalSummaryDisplayText(string fieldName) {
        return GetTotalSummaryDisplayText(Columns[fieldName]);
    }
    /// <summary>
    /// Each total summary text for the column goes on its own line, with no line break after the
    /// last one. For example, "Sum=10" and "Max=5" become "Sum=10", a newline, then "Max=5". No
    /// items give an empty string.
    /// </summary>
    internal string GetTotalSummaryDisplayText(GridColumn column) {
        var displayText = new StringBuilder();
        List<string> itemsText = GetTotalSummariesCollection(column);
        for(int i = 0, count = itemsText.Count; i < count; i++) {
            displayText.Append(itemsText[i]);
            if(i < count - 1)
                displayText.AppendLine();
        }
        return displayText.ToString();
    }

    /// <summary>
    /// Clears the grouped flag on every column in Columns.
    /// </summary>
    public void ClearGrouping() {
        foreach(var column in Columns)
            column.SetValueCore(GridColumn.IsGroupedProperty, false);
    }

    /// <summary>
    /// Only the sort order is reset. Sort indexes keep their values.
    /// </summary>
    public void ClearSorting() {
        foreach(var column in Columns)
            column.SortOrder = DataSortOrder.None;
    }

    /// <summary>
    /// Grouping is refused for a null column or when CanGroupByColumn rejects it.
    /// </summary>
    public void GroupBy(GridColumn column) {
        if(column != null && CanGroupByColumn(column))
            column.SetValueCore(GridColumn.IsGroupedProperty, true);
    }

    public void GroupBy(string fieldName) {
        GroupBy(Columns[fieldName]);
    }

    /// <summary>
    /// A null column is ignored. The order is set before the index.
    /// </summary>
    public void SortBy(GridColumn column, DataSortOrder sortOrder = DataSortOrder.Ascending, int sortIndex = 0) {
        if(column == null) return;
        column.SortOrder = sortOrder;
        column.SortIndex = sortIndex;
    }

    public void SortBy(string fieldName, DataSortOrder sortOrder = DataSortOrder.Ascending, int sortIndex = 0) {
        SortBy(Columns[fieldName], sortOrder, sortIndex);
    }

    /// <summary>
    /// Returns false only when the column is the sole visible column. Grouping it could remove it
    /// from the headers while ShowGroupedColumns is false, leaving none.
    /// </summary>
    bool CanGroupByColumn(GridColumn groupingColumn) {
        if(VisibleColumns.Count == 1 && VisibleColumns[0]==groupingColumn) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Both filters are split into per-column parts. New parts replace current parts for the same
    /// column, other current parts are kept, and all parts are joined with AND. For example,
    /// current [A] &gt; 1 AND [B] = 2 merged with [B] = 3 gives [A] &gt; 1 AND [B] = 3.
    /// </summary>
    public void MergeColumnFilters(CriteriaOperator filterCriteria) {
        var current = CriteriaColumnAffinityResolver.SplitByColumnsWithOptionalLegacyFallback(FilterExpression);
        var newValue = CriteriaColumnAffinityResolver.SplitByColumnsWithOptionalLegacyFallback(filterCriteria);
        foreach(var kvp in newValue) {
            current[kvp.Key] = kvp.Value;
        }
        FilterExpression = CriteriaOperator.And(current.Values);
    }

    public void MergeColumnFilters(string filterString) {
        // The string is parsed with TryParse before merging.
        MergeColumnFilters(CriteriaOperator.TryParse(filterString));
    }

    /// <summary>
    /// Clears both the filter expression and the Filter object's own state.
    /// </summary>
    public void ClearFilter() {
        FilterExpression = null;
        Filter.ClearFilter();
    }

    /// <summary>
    /// Only the part keyed by this field's property operand is removed, and the remaining parts are
    /// joined again with AND.
    /// </summary>
    public void ClearColumnFilter(string fieldName) {
        var current = CriteriaColumnAffinityResolver.SplitByColumnsWithOptionalLegacyFallback(FilterExpression);
        current.Remove(new OperandProperty(fieldName));
        FilterExpression = CriteriaOperator.And(current.Values);
    }

    public void ClearColumnFilter(GridColumn column) {
        ClearColumnFilter(column.FieldName);
    }

    public void ClearColumnAutoFilter(string fieldName) {
        ClearColumnAutoFilter(Columns[fieldName]);
    }

    /// <summary>
    /// If this column's auto-filter cell is being edited, that editor is closed without applying
    /// changes before the value is cleared.
    /// </summary>
    public void ClearColumnAutoFilter(GridColumn column) {
        if(column == null)
            return;
        if(EditRowHandle == AutoFilterRowHandle && EditColumn == column) 
            CloseEditor(false);
        column.AutoFilterValue = null;
    }

    public void ScrollToRow(int rowHandle) {
        // The view scrolls by visible index, so the row handle is converted first.
        GridView?.ScrollToRow(GetRowVisibleIndex(rowHandle));
    }

    public void ScrollToColumn(int columnIndex) {
        GridView?.ScrollToColumn(columnIndex);
    }
    public void ScrollToColumn(GridColumn gridColumn) {
        // Scrolls by the column's visible index, not its position in Columns.
        ScrollToColumn(GetVisibleColumnIndex(gridColumn));
    }

    bool IsColumnVisibleInHeaders(GridColumn column) {
        // A grouped column appears in the headers only while ShowGroupedColumns is true.
        return !column.IsGrouped || ShowGroupedColumns;        
    }

    public void RefreshData() {
        data.RefreshData();
    }
    public void RefreshRow(int rowHandle) {
        data.RefreshRow(rowHandle);
    }
    /// <summary>
    /// The view is locked before the data, and EndUpdate releases them in reverse order. The data
    /// therefore finishes updating before the view refreshes.
    /// </summary>
    public void BeginUpdate() {
        GridView?.BeginUpdate();
        data.BeginUpdate();
    }
    public void EndUpdate() {
        data.EndUpdate();
        GridView?.EndUpdate();        
    }
    /// <summary>
    /// Runs once. IsInitialized is set first because OnItemsSourceChanged and UpdateVisibleColumns
    /// return early while it is false. The sorting manager is rebuilt with IsInitialized true, and
    /// the setter disposes the old one.
    /// </summary>
    public void Initialize() {
        if(IsInitialized) return;
        IsInitialized = true;
        OnItemsSourceChanged();
        SetInitialSelection();
        UpdateVisibleColumns();
        SortingColumnManager = SortingColumnManager.Create(Columns, data, SortMode, IsInitialized);
    }
#pragma warning restore BL0005

    protected override void OnParentSet() {
        // Initialization happens when the control gets a parent. Removing the parent does not undo
        // it.
        if(Parent != null) {
            Initialize();
        }
        base.OnParentSet();
    }
    #endregion
    /// <summary>
    /// Every child element (columns, swipe items, both summary collections and the advanced layout)
    /// gets the grid's binding context, so bindings inside them resolve against the same object.
    /// </summary>
    protected override void OnBindingContextChanged() {
        base.OnBindingContextChanged();
        Columns?.ForEach(x => x.BindingContext = BindingContext, false);
        StartSwipeItems?.ForEach(x => x.BindingContext = BindingContext, false);
        EndSwipeItems?.ForEach(x => x.BindingContext = BindingContext, false);
        TotalSummaries?.ForEach(x => x.BindingContext = BindingContext, false);
        GroupSummaries?.ForEach(x => x.BindingContext = BindingContext, false);
        if(AdvancedColumnLayout != null) AdvancedColumnLayout.BindingContext = BindingContext;
    }
    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null) {
        base.OnPropertyChanged(propertyName);
        // Size limits go to the native view. A background color change is handled as an appearance
        // change.
        switch(propertyName) {
            case nameof(MaximumWidthRequest):
                GridView?.UpdateMaximumWidth();
                break;
            case nameof(MaximumHeightRequest):
                GridView?.UpdateMaximumHeight();
                break;
            case nameof(BackgroundColor):
                OnAppearancePropertyChanged();
                break;
        }
    }

    #region internal
    /// <summary>
    /// A handle with no row item gives null instead of an empty RowData.
    /// </summary>
    internal RowData GetRowData(int rowHandle) {
        var rowItem = GetRowItem(rowHandle);
        return rowItem == null ? null : new RowData { Item = rowItem, RowHandle = rowHandle };
    }

    internal void UpdateHeaders() {
        GridView?.UpdateHeaders();
    }

    internal void UpdateRows() {
        GridView?.UpdateRows();
    }
    internal void UpdateRow(int rowHandle) {
        // The view updates rows by visible index, so the handle is converted first.
        GridView?.UpdateRow(GetRowVisibleIndex(rowHandle));
    }
    void UpdateRowsInNative() {
        GridView?.UpdateRows();
        // Rows may have moved, so the focused row index is recomputed after the view refreshes.
        UpdateFocusedRowIndex();
    }
    internal void OnDataControllerCloseEditing() {
        // An open auto-filter editor stays open when the data controller asks editors to close.
        // Any other editor is closed without applying changes.
        if(IsEditing && currentEditRowViewModel.CellIndex.RowHandle == AutoFilterRowHandle) {
            return;
        }
        CloseEditor(false);
    }
    internal void CloseEditorOnUpdateRows() {
        // Closes the editor only when the row at the edited handle now holds a different object
        // than the editor was opened for, compared by reference. This happens, for example, after
        // the source reorders.
        if(currentEditRowViewModel == null || currentEditRowViewModel.Item == GetRowItem(currentEditRowViewModel.RowHandle)) return;
        OnDataControllerCloseEditing();
    }
    #endregion
    #region private
    void OnItemsSourceChanged() {
        if(!IsInitialized) return;
        // Everything in between runs inside one update, so the view refreshes once.
        BeginUpdate();//block on IDataController
        data.SetDataSource(ItemsSource, AllowLiveDataShaping);
        selectionStrategy.ResetSelection();
        ResetAutoGeneratedColumns();
        TryAutoGenerateColumns();
        SortingColumnManager.SetColumnsCollection(Columns, IsInitialized);
        EndUpdate();//unblock on IDataController
    }

    void OnAllowLiveDataShapingChanged() {
        OnItemsSourceChanged();
    }
    void OnColumnAdding(object sender, GridColumn column) {
        // The column inherits the grid's binding context and read-only state at the moment it is
        // added.
        column.Parent = this;
        column.BindingContext = BindingContext;
        column.IsParentReadOnly = IsReadOnly;
    }
    void OnColumnRemoving(object sender, GridColumn column) {
        column.Parent = null;
    }
    void OnColumnsCollectionChanged() {
        if(lockOnColumnsCollectionChanged) return;
        UpdateVisibleColumns();
        data.UpdateUnboundColumns();
    }
    void OnStartSwipeItemAdding(object sender, SwipeItem swipeItem) {
        swipeItem.Parent = this;
        swipeItem.BindingContext = BindingContext;
        // Where an item sits (start or end) is set by the collection it was added to, not by the
        // item.
        swipeItem.Location = SwipeButtonLocation.Start;
    }
    void OnEndSwipeItemAdding(object sender, SwipeItem swipeItem) {
        swipeItem.Parent = this;
        swipeItem.BindingContext = BindingContext;
        swipeItem.Location = SwipeButtonLocation.End;
    }
    void OnSwipeItemRemoving(object sender, SwipeItem swipeItem) {
        swipeItem.Parent = null;
    }
    void OnSwipeItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
        // Any change to either swipe collection refreshes the row settings.
        GridView?.UpdateRowSettings();
    }
    void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e) {
        // Checks run in order: properties affecting unbound fields first, then style properties,
        // then the named cases. A property matched early never reaches the later branches.
        if(GridColumn.IsPropertyAffectsUnboundFields(e.PropertyName)) {
            data.UpdateUnboundColumns();
            UpdateRows();
        }else if(GridColumn.IsPropertyAffectsStyle(e.PropertyName)) {
            GridView?.UpdateRowSettings();
        } else switch(e.PropertyName) {
            case nameof(GridColumn.IsVisible):
                UpdateVisibleColumns();
                break;
            case nameof(GridColumn.DisplayFormat):
                GridView?.UpdateRows();
                break;
            case nameof(GridColumn.HeaderContentTemplate):
                GridView?.UpdateHeaderSettings();
                break;
            case nameof(GridColumn.GroupCaptionTemplate):
                GridView?.UpdateRows();
                break;                
            case nameof(GridColumn.FixedStyle):
                UpdateVisibleColumns();
                GridView?.Rebuild();
                break;
            case nameof(GridColumn.GroupCaptionDisplayFormat):
                var groupedColumn = sender as GridColumn;
                // A caption format change matters only while the column is grouped.
                if(groupedColumn != null && groupedColumn.IsGrouped)
                    GridView?.UpdateRows();
                break;
            case nameof(GridColumn.TotalSummaryTemplate):
                UpdateTotalSummaryPanel();
                break;
            case nameof(GridColumn.HeaderCaptionLineBreakMode):
            case nameof(GridColumn.Caption):
                UpdateHeaders();
                break;
            case nameof(TextColumnBase.LineBreakMode):
                GridView?.UpdateRowSettings();
                GridView?.UpdateTotalSummaryPanel();
                break;
            case nameof(GridColumn.FieldName):
                GridView?.Rebuild();
                break;
            // Position, span and width properties all trigger a column layout update instead of a
            // rebuild.
            case nameof(GridColumn.Row):
            case nameof(GridColumn.Column):
            case nameof(GridColumn.ColumnSpan):
            case nameof(GridColumn.RowSpan):
            case nameof(GridColumn.Width):
            case nameof(GridColumn.MinWidth):
            case nameof(GridColumn.MaxWidth):
                GridView?.UpdateColumnLayout();
                break;
            case nameof(GridColumn.ShowFilterIcon):
                var gridColumn = sender as GridColumn;
                // The view locates the header by the column's visible index.
                GridView?.UpdateShowFilterIcon(gridColumn.ShowFilterIcon, GetVisibleColumnIndex(gridColumn));
                break;
            case nameof(TemplateColumn.DisplayTemplate):
            case nameof(TemplateColumn.EditTemplate):
            case nameof(TemplateColumn.FilterDisplayTemplate):
            case nameof(TemplateColumn.FilterEditTemplate):
                GridView?.UpdateTemplateColumn();
                break;
        }
    }
    internal void UpdateVisibleColumns() {
        if(!IsInitialized) return;
        // The editor is closed before the column set changes, trying to apply its value first.
        ForceCloseEditor();
        TryAutoGenerateColumns();
        List<GridColumn> visibleColumns = new();
        List<GridColumn> fixedStartColumns = new();
        List<GridColumn> fixedEndColumns = new();
        var columnCount = Columns.Count;
        for(int i = 0; i < columnCount; i++) {
            var column = Columns[i];
            // Each column learns its field's type and whether the source lets it be written.
            column.FieldType = data.DataColumns[column.FieldName]?.Type;
            column.FieldIsReadOnly = data.DataColumns[column.FieldName]?.ReadOnly ?? false;
            // Every column's separator flag is reset on each pass, so flags from an earlier layout
            // do not linger.
            column.HasFixedSeparator = false;
            if(column.IsVisible && IsColumnVisibleInHeaders(column) && IsColumnVisibleInAdvancedLayout(column)) {
                if(column.FixedStyle == FixedStyle.Start) {
                    fixedStartColumns.Add(column);
                }else if(column.FixedStyle == FixedStyle.End) {
                    fixedEndColumns.Add(column);
                }
                else {
                    visibleColumns.Add(column);
                }
            }
        }
        // The last start-fixed column and the first end-fixed column carry the separator. Columns
        // A(start), B, C(end), D(start) give [A, D, B, C], with D and C flagged.
        if(fixedStartColumns.Count > 0) fixedStartColumns[fixedStartColumns.Count-1].HasFixedSeparator = true;
        if(fixedEndColumns.Count > 0) fixedEndColumns[0].HasFixedSeparator = true;
        visibleColumns.InsertRange(0, fixedStartColumns);
        visibleColumns.AddRange(fixedEndColumns);
        // If no column qualifies but columns exist, the first column is shown anyway, even if it
        // is hidden, so the grid keeps at least one column.
        if(!visibleColumns.Any() && Columns.Any())
            visibleColumns.Add(Columns.First());
        // The view is rebuilt only when the computed list differs from the current one.
        if(!ListHelper.AreEqual((IList<GridColumn>)VisibleColumns, visibleColumns)) {
            VisibleColumns = visibleColumns;
            GridView?.Rebuild();
        }
    }

    void ForceCloseEditor() {
        // If closing with changes returns false, the editor is closed again and the changes are
        // discarded.
        if(!CloseEditor(true)) {
            CloseEditor(false);
        }
    }

    bool IsColumnVisibleInAdvancedLayout(GridColumn column) {
        // Without an advanced layout, every column passes. Otherwise the column's Row and Column
        // must fall inside the definitions. With two row definitions, for example, Row 2 is
        // hidden.
        if(AdvancedColumnLayout == null) return true;
        if(column.Row < 0 || column.Row >= AdvancedColumnLayout.RowDefinitions.Count) return false;
        return column.Column >= 0 && column.Column < AdvancedColumnLayout.ColumnDefinitions.Count;
    }
    #endregion
}
