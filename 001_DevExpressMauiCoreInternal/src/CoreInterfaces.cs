/*
 * Declares the contracts between the grid and its data layer. IDataGrid is what the grid exposes
 * to the data provider, and IDataGridDataProvider is what the grid calls on the provider. Row
 * handles are the common currency, which the provider maps to visible indexes, source indexes and
 * group rows. Smaller interfaces cover appearance owners and elements, weak events, list access
 * and value conversion. Locker is a counting reentrancy guard. The second namespace holds public
 * filter and visibility enums and a converter from the obsolete FilterMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Data.Filtering;

namespace DevExpress.Maui.Core.Internal {
    /// <summary>
    /// What the grid hands the core's data provider: its columns, summaries, filter and the
    /// callbacks through which the data controller's changes reach it.
    /// </summary>
    public interface IDataGrid {
        /// <summary>
        /// Nested in IDataGrid, so they are named IDataGrid.IColumn and so on, as the provider's
        /// GetTotalSummaryValue and GroupAndSortData use them.
        /// </summary>
        public interface IColumn {
            string FieldName { get; }
            DataSortMode SortMode { get; }
            int SortIndex { get; }
            DataSortOrder SortOrder { get; }
            bool IsGrouped { get; }
            bool IsUnbound { get; }
            UnboundDataType UnboundType { get; }
            string UnboundExpression { get; }
            DataFilterMode FilterMode { get; }
            DataGroupInterval GroupInterval { get; }
        }
        public interface IGroupSummary {
            string FieldName { get; }
            string DisplayFormat { get; }
            DataSummaryType Type { get; }
            bool IgnoreNullValues { get; }
        }
        public interface ITotalSummary {
            string FieldName { get; }
            DataSummaryType Type { get; }
            bool IgnoreNullValues { get; }
        }
        CriteriaOperator FilterCriteria { get; }
        bool IsLoaded { get; }
        bool AllowInitiallySelectedRow { get; }
        int SelectedRowHandle { get; set; }
        object SelectedItem { get; set; }
        IEnumerable<IGroupSummary> GroupSummaries { get; }
        IEnumerable<ITotalSummary> TotalSummaries { get; }
        IColumn GroupColumn { get; }
        IEnumerable<IColumn> Columns { get; }
        bool HasUserFilter { get; }
        void CloseEditor(bool applyChanges);
        void CloseEditorOnUpdateRows();
        string GetDisplayText(object value, int rowHandle, string fieldName);
        IColumn GetColumnByFieldName(string fieldName);
        bool IsLocked();
        void OnDataControllerSelectionChanged();
        string[] GetOutlookLocalizedGroupIntervals();
        void RaiseCalculateCustomSummary(CustomSummaryEventArgs e);
        /// <summary>
        /// These nullable results match CustomGroupEventArgs.GroupsEqual and
        /// CustomSortEventArgs.Result, whose null leaves the comparison to the grid.
        /// </summary>
        bool? RaiseCustomColumnGroup(IColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2);
        int? RaiseCustomColumnSort(IColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2);
        bool RaiseCustomRowFilter(int listSourceRow, bool fit);
        /// <summary>
        /// Unbound data is read and written per source index. This matches
        /// CustomUnboundDataEventArgs, whose IsGetData tells the two directions apart.
        /// </summary>
        object RaiseGetCustomUnboundColumnData(string fieldName, int sourceIndex, object value);
        void RaiseSetCustomUnboundColumnData(string fieldName, int sourceIndex, object value);
        void RaiseValidationError(string errorContent);
        void OnDataColumnsChanged();
        void UpdateHeaders();
        void UpdateRow(int controllerRowHandle);
        void UpdateRows();
        void UpdateRowsOrScheduleRebuild();
        void UpdateTotalSummariesInNative();
        void UpdateTotalSummaryValues();
        void UpdateVisibleColumns(bool x);
        void OnListChanged(ListChangedEventArgs e);
    }

    /// <summary>The core's data provider, as the grid calls it.</summary>
    public interface IDataGridDataProvider {
        bool IsGrouped { get; }
        bool IsSorted { get; }
        int GroupRowCount { get; }
        int VisibleRowCount { get; }
        bool AutoExpandAllGroups { get; set; }
        int SelectedRowHandle { get; set; }
        DataColumnInfoCollection DataColumns { get; }
        void SetDataSource(object dataSource, bool allowLiveDataShaping);
        void SetFilter(CriteriaOperator actualFilterExpression, bool isActive);
        void UpdateUnboundColumns();
        void ResetGroupSummaries();
        void ResetTotalSummaries();
        void ResetSelection();
        void BeginUpdate();
        void EndUpdate();
        void RefreshData();
        void RefreshRow(int rowHandle);
        void DeleteRow(int rowHandle);
        void MoveRow(int sourceRowHandle, int targetRowHandle, Dictionary<string, object> sortColumnValues);
        object GetRow(int rowHandle);
        int GetRowHandle(int sourceRowIndex);
        int GetRowHandleByVisibleIndex(int visibleIndex);
        int GetVisibleIndexByRowHandle(int rowHandle);
        int GetSourceRowIndex(int rowHandle);
        object GetRowBySourceIndex(int sourceRowIndex);
        int GetParentRowHandle(int rowHandle);
        int GetChildRowCount(int groupRowHandle);
        int GetChildRowHandle(int groupRowHandle, int childIndex);
        object GetCellValue(int rowHandle, string fieldName);
        string SetCellValue(int rowHandle, string fieldName, object value);
        bool CanGetFieldValue(int rowHandle, string fieldName);
        object GetGroupRowValue(int rowHandle);
        string GetGroupDisplayValue(int rowHandle, out object groupRowValue);
        bool IsGroupRow(int rowHandle);
        bool IsGroupCollapsed(int groupRowHandle);
        void ExpandGroupRow(int rowHandle);
        void CollapseGroupRow(int rowHandle);
        void ExpandAllGroups();
        void CollapseAllGroups();
        int FindRow(Predicate<object> predicate);
        int FindRow(object row);
        int FindRowByValue(string fieldName, object value);
        void BeginRowEdit(int rowHandle);
        void EndRowEdit(int rowHandle);
        void EndCurrentRowEdit();
        object GetGroupSummaryValue(int groupRowHandle, int index);
        IReadOnlyList<DataSummary> GetGroupSummaries(int groupRowHandle);
        /// <summary>
        /// A total summary is addressed by the summary object itself, and a group summary by group
        /// row handle and position.
        /// </summary>
        object GetTotalSummaryValue(IDataGrid.ITotalSummary summary);
        void GroupAndSortData(IEnumerable<IDataGrid.IColumn> sortColumns);
    }

    public interface IWeakEventListener {
        bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e);
    }

    public interface IAppearanceOwner {
        bool IsLoaded { get; }
        void OnAppearanceChanged(bool isThemeChanged);
    }

    public interface IAppearanceElement {
        void Attach(IAppearanceOwner owner);
        void Detach();
    }

    public interface ICollectionWrapperStrategy {
        void Subscribe(CollectionWrapper wrapper);
        void Unsubscribe(CollectionWrapper wrapper);
    }

    public interface IListAccessor {
        object this[int index] { get; }
        int Count { get; }
        int IndexOf(object value);
    }

    public interface IListExtractionAlgorithm {
        IList Extract(object dataSource);
    }

    public interface IPropertyTypeProvider {
        Type GetPropertyType(string propertyName);
    }

    public interface IToDecimalConverter {
        decimal ToDecimal(object value);
    }

    /// <summary>The row whose value a summary calculator is given.</summary>
    public interface IDataSourceRow {
    }

    /// <summary>The color of an appearance property that is not set: its actual value comes from the theme.</summary>
    public static class DXColor {
        /// <summary>
        /// Null, the same value the Color bindable properties default to, for example
        /// EditFormView.FontColor.
        /// </summary>
        public static Microsoft.Maui.Graphics.Color Default => null;
        public static Microsoft.Maui.Graphics.Color Transparent => Microsoft.Maui.Graphics.Colors.Transparent;
    }

    public enum DataCollectionChangedType { Add, Remove, Replace, Move, Reset, ItemChanged, StructureChanged }

    /// <summary>
    /// A reentrancy guard: true while locked. Nested locks count, and an action run while locked
    /// is either skipped or handed to the given fallback.
    /// </summary>
    public class Locker {
        /// <summary>
        /// Counts nesting depth. After Lock, Lock, Unlock the count is 1 and IsLocked is still
        /// true; only the last matching Unlock releases it.
        /// </summary>
        int count;
        public bool IsLocked => count > 0;
        public void Lock() => count++;
        public void Unlock() {
            // An unmatched Unlock is ignored rather than making the count negative. A negative
            // count would need an extra Lock before IsLocked turned true again.
            if(count > 0)
                count--;
        }
        public void DoLockedAction(Action action) {
            Lock();
            try {
                action();
            }
            finally {
                // Runs even when the action throws, so an exception does not leave the locker
                // held.
                Unlock();
            }
        }
        public void DoIfNotLocked(Action action, Action lockedAction = null) {
            // Re-entry runs lockedAction, or nothing when it is null, instead of recursing. An
            // example is a handler raised inside action that calls DoIfNotLocked on the same
            // locker.
            if(IsLocked)
                lockedAction?.Invoke();
            else
                DoLockedAction(action);
        }
        /// <summary>
        /// Lets code test the guard directly, as in if(locker).
        /// </summary>
        public static implicit operator bool(Locker locker) => locker.IsLocked;
    }
}

namespace DevExpress.Maui.Core {
    public enum DataFilterMode { Default, Value, DisplayText, Display, Excel, MultiSelect }
    public enum DataFilterCondition { Default, Equals, Contains, StartsWith, Like }
    public enum IconVisibility { Auto, Always, Never }
    /// <summary>
    /// Marked obsolete; ToFilterCondition maps its values to DataFilterCondition.
    /// </summary>
    [Obsolete("Use DataFilterCondition instead.")]
    public enum FilterMode { Contains, StartsWith }
    public static class FilterModeExtensions {
#pragma warning disable CS0618
        /// <summary>
        /// The obsolete-type warning is suppressed around this line only. Any value other than
        /// Contains maps to StartsWith, including an undefined one such as (FilterMode)5.
        /// </summary>
        public static DataFilterCondition ToFilterCondition(this FilterMode mode) => mode == FilterMode.Contains ? DataFilterCondition.Contains : DataFilterCondition.StartsWith;
#pragma warning restore CS0618
    }
}
