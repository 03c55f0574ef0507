/*
 * Defines the argument objects of the grid's events. Most carry read-only properties filled by an
 * internal Set and emptied by an internal Clear. Every cancelable type that has a Set also puts
 * Cancel back to false there, so one raise's veto does not carry into the next. Writable members
 * such as Result, GroupsEqual, DisplayText, ErrorContent, Visible and Value are how handlers
 * answer, and Set seeds or clears each one before handlers run. A few types are filled once by
 * their constructor, and the enums at the end name grid elements and modes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// The grid's events reuse one arguments instance per raise: Set fills it, Clear empties it
    /// once the handlers have run.
    /// </summary>
    public class RowEventArgs : EventArgs {
        /// <summary>
        /// There is no Clear here, so after a raise the instance keeps its last handle until the
        /// next Set.
        /// </summary>
        public int RowHandle { get; private set; } = DataGridView.InvalidRowHandle;
        internal void Set(int rowHandle) => RowHandle = rowHandle;
    }

    public class CancelRowEventArgs : CancelEventArgs {
        public int RowHandle { get; private set; } = DataGridView.InvalidRowHandle;
        internal void Set(int rowHandle) {
            RowHandle = rowHandle;
            // Clears a veto left by the previous raise.
            Cancel = false;
        }
    }

    public class SelectionChangedEventArgs : EventArgs {
        public int RowHandle { get; private set; } = DataGridView.InvalidRowHandle;
        public object Item { get; private set; }
        internal void Set(int rowHandle, object item) {
            RowHandle = rowHandle;
            Item = item;
        }
        internal void Clear() => Set(DataGridView.InvalidRowHandle, null);
    }

    public class DataGridGestureEventArgs : EventArgs {
        public int RowHandle { get; private set; } = DataGridView.InvalidRowHandle;
        public object Item { get; private set; }
        public GridColumn Column { get; private set; }
        public string FieldName { get; private set; }
        public DataGridElement Element { get; private set; }
        internal void Set(DataGridView grid, int rowHandle, string fieldName, DataGridElement element) {
            RowHandle = rowHandle;
            FieldName = fieldName;
            // Column is whatever grid.Columns returns for the name. With GridColumnCollection's
            // indexer that is null for an empty name or a name no column has, so Column can be
            // null while FieldName is set.
            Column = fieldName == null ? null : grid.Columns[fieldName];
            Element = element;
            // Only a non-negative handle is looked up. Any negative one, InvalidRowHandle
            // included, leaves Item null without calling GetRowItem.
            Item = rowHandle >= 0 ? grid.GetRowItem(rowHandle) : null;
        }
        /// <summary>
        /// Element is not reset and keeps its last value.
        /// </summary>
        internal void Clear() {
            RowHandle = DataGridView.InvalidRowHandle;
            Item = null;
            Column = null;
            FieldName = null;
        }
    }

    public class CustomFilterEventArgs : EventArgs {
        public int SourceIndex { get; private set; }
        public object Item { get; private set; }
        public bool Visible { get; set; }
        /// <summary>
        /// Visible is seeded with the value passed in; a handler that leaves it alone leaves that
        /// value unchanged.
        /// </summary>
        internal void Set(int sourceIndex, object item, bool visible) {
            SourceIndex = sourceIndex;
            Item = item;
            Visible = visible;
        }
        /// <summary>
        /// Clear gives SourceIndex -1 and Visible false.
        /// </summary>
        internal void Clear() => Set(-1, null, false);
    }

    public abstract class ColumnEventArgs : EventArgs {
        /// <summary>
        /// Column is fixed at construction, so an instance serves one column while Set refills the
        /// rest.
        /// </summary>
        protected ColumnEventArgs(GridColumn column) => Column = column;
        public GridColumn Column { get; }
        /// <summary>
        /// Null when Column is null.
        /// </summary>
        public string FieldName => Column?.FieldName;
    }

    /// <summary>Two rows' values of a column, which a handler compares.</summary>
    public abstract class CompareRowsEventArgs : ColumnEventArgs {
        protected CompareRowsEventArgs(GridColumn column) : base(column) { }
        public int SourceIndex1 { get; private set; }
        public int SourceIndex2 { get; private set; }
        public object Value1 { get; private set; }
        public object Value2 { get; private set; }
        /// <summary>
        /// Virtual so the sort and group subclasses can also reset their result on every Set.
        /// </summary>
        internal virtual void Set(int sourceIndex1, int sourceIndex2, object value1, object value2) {
            SourceIndex1 = sourceIndex1;
            SourceIndex2 = sourceIndex2;
            Value1 = value1;
            Value2 = value2;
        }
        internal void Clear() => Set(-1, -1, null, null);
    }

    public class CustomSortEventArgs : CompareRowsEventArgs {
        public CustomSortEventArgs(GridColumn column) : base(column) { }
        /// <summary>Less than, equal to or more than zero; null leaves the comparison to the grid.</summary>
        public int? Result { get; set; }
        internal override void Set(int sourceIndex1, int sourceIndex2, object value1, object value2) {
            // Base values are set first, then the result is reset, so a handler sees null until it
            // decides.
            base.Set(sourceIndex1, sourceIndex2, value1, value2);
            Result = null;
        }
    }

    public class CustomGroupEventArgs : CompareRowsEventArgs {
        public CustomGroupEventArgs(GridColumn column) : base(column) { }
        /// <summary>Whether the two rows fall into one group; null leaves it to the grid.</summary>
        public bool? GroupsEqual { get; set; }
        internal override void Set(int sourceIndex1, int sourceIndex2, object value1, object value2) {
            base.Set(sourceIndex1, sourceIndex2, value1, value2);
            GroupsEqual = null;
        }
    }

    public class CustomUnboundDataEventArgs : ColumnEventArgs {
        public CustomUnboundDataEventArgs(GridColumn column) : base(column) { }
        public int SourceIndex { get; private set; }
        public object Item { get; private set; }
        /// <summary>
        /// Writable in both directions; IsGetData tells which way the call goes. Clear leaves
        /// IsGetData false, so a cleared instance reads as a set-data call.
        /// </summary>
        public object Value { get; set; }
        public bool IsGetData { get; private set; }
        public bool IsSetData => !IsGetData;
        internal void Set(int sourceIndex, object item, object value, bool isGetData) {
            SourceIndex = sourceIndex;
            Item = item;
            Value = value;
            IsGetData = isGetData;
        }
        internal void Clear() => Set(-1, null, null, false);
    }

    public class GridColumnDataEventArgs : EventArgs {
        /// <summary>
        /// Built per call with all values given up front, unlike CustomUnboundDataEventArgs, which
        /// is refilled.
        /// </summary>
        public GridColumnDataEventArgs(GridColumn column, object item, int rowHandle, object value, bool isGetData) {
            Column = column;
            Item = item;
            RowHandle = rowHandle;
            Value = value;
            IsGetData = isGetData;
        }
        public GridColumn Column { get; }
        public object Item { get; }
        public int RowHandle { get; }
        public object Value { get; set; }
        public bool IsGetData { get; }
    }

    /// <summary>The text a cell or group row shows for a value, which a handler may change.</summary>
    public abstract class DisplayTextEventArgs : ColumnEventArgs {
        protected DisplayTextEventArgs(GridColumn column) : base(column) { }
        public int RowHandle { get; private set; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        internal void Set(int rowHandle, object value, string displayText) {
            RowHandle = rowHandle;
            Value = value;
            // DisplayText starts as the text passed in, so a handler that does nothing keeps it.
            DisplayText = displayText;
        }
        internal void Clear() => Set(DataGridView.InvalidRowHandle, null, null);
    }

    public class CustomGroupDisplayTextEventArgs : DisplayTextEventArgs {
        public CustomGroupDisplayTextEventArgs(GridColumn column) : base(column) { }
    }

    public class CustomCellDisplayTextEventArgs : DisplayTextEventArgs {
        public CustomCellDisplayTextEventArgs(GridColumn column) : base(column) { }
    }

    public class CustomizeCellDisplayTextEventArgs : EventArgs {
        /// <summary>
        /// Every member has a public setter, and there is no Set or Clear.
        /// </summary>
        public CellIndex Index { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }

    public class CustomizeCellEventArgs : EventArgs {
        public CellIndex Index { get; set; }
        public object Value { get; set; }
    }

    /// <summary>A step of a custom summary (Start, Calculate for each row, Finalize), as the data controller reports it.</summary>
    public class CustomSummaryEventArgs : EventArgs {
        DevExpress.Data.CustomSummaryEventArgs source;
        /// <summary>
        /// Holds the data controller's arguments only between Set and Clear. Every member below
        /// reads through it, so reading one outside that window throws NullReferenceException.
        /// </summary>
        internal void Set(DevExpress.Data.CustomSummaryEventArgs e) => source = e;
        internal void Clear() => source = null;
        public DevExpress.Data.CustomSummaryProcess SummaryProcess => source.SummaryProcess;
        /// <summary>
        /// Null when the controller's item is not a GridColumnSummary, and FieldName is then null
        /// too.
        /// </summary>
        public GridColumnSummary Summary => source.Item as GridColumnSummary;
        public string FieldName => Summary?.FieldName;
        public object FieldValue => source.FieldValue;
        public int RowHandle => source.RowHandle;
        public object Item => source.Row;
        public int GroupRowHandle => source.GroupRowHandle;
        public bool IsTotalSummary => source.IsTotalSummary;
        public bool IsGroupSummary => source.IsGroupSummary;
        /// <summary>
        /// Writes go straight into the controller's arguments through their setters.
        /// </summary>
        public object TotalValue { get => source.TotalValue; set => source.TotalValue = value; }
        public bool TotalValueReady { get => source.TotalValueReady; set => source.TotalValueReady = value; }
    }

    public class EditorShowingEventArgs : CancelEventArgs {
        public int RowHandle { get; private set; }
        public string FieldName { get; private set; }
        public object Item { get; private set; }
        internal void Set(int rowHandle, string fieldName, object item) {
            RowHandle = rowHandle;
            FieldName = fieldName;
            Item = item;
            // Cancel starts false on each raise.
            Cancel = false;
        }
        internal void Clear() => Set(DataGridView.InvalidRowHandle, null, null);
    }

    public class ShowingEditorEventArgs : CancelEventArgs {
        /// <summary>
        /// Built per call with fixed values; only Cancel can change.
        /// </summary>
        public ShowingEditorEventArgs(int rowHandle, string fieldName, object item) {
            RowHandle = rowHandle;
            FieldName = fieldName;
            Item = item;
        }
        public int RowHandle { get; }
        public string FieldName { get; }
        public object Item { get; }
    }

    public class ValidateCellEventArgs : EventArgs {
        public object NewValue { get; private set; }
        public object OldValue { get; private set; }
        public object Item { get; private set; }
        public string FieldName { get; private set; }
        public int RowHandle { get; private set; }
        /// <summary>The error text that refuses the new value; null or empty accepts it.</summary>
        public string ErrorContent { get; set; }
        internal void Set(object newValue, object oldValue, object item, string fieldName, int rowHandle) {
            NewValue = newValue;
            OldValue = oldValue;
            Item = item;
            FieldName = fieldName;
            RowHandle = rowHandle;
            // Cleared so that an error given for the previous value does not refuse this one.
            ErrorContent = null;
        }
        internal void Clear() => Set(null, null, null, null, DataGridView.InvalidRowHandle);
    }

    public class ValidationErrorEventArgs : EventArgs {
        public string ErrorContent { get; private set; }
        /// <summary>
        /// There is no Clear, so the last error text stays until the next Set.
        /// </summary>
        internal void Set(string errorContent) => ErrorContent = errorContent;
    }

    public class EditFormValidationEventArgs : EventArgs {
        public EditFormValidationEventArgs(IReadOnlyDictionary<string, object> values, object source) {
            Values = values;
            Source = source;
        }
        public IReadOnlyDictionary<string, object> Values { get; }
        public object Source { get; }
        /// <summary>Error texts by field name; any entry refuses the form.</summary>
        public Dictionary<string, string> Errors { get; } = new Dictionary<string, string>();
    }

    public class DragRowEventArgs : CancelEventArgs {
        public int RowHandle { get; private set; }
        public object Item { get; private set; }
        internal void Set(DataGridView grid, int rowHandle) {
            RowHandle = rowHandle;
            // Unlike DataGridGestureEventArgs, this calls GetRowItem for any handle, negative ones
            // included.
            Item = grid.GetRowItem(rowHandle);
            Cancel = false;
        }
        internal void Clear() {
            RowHandle = DataGridView.InvalidRowHandle;
            Item = null;
        }
    }

    public class DropRowEventArgs : CancelEventArgs {
        public int SourceRowHandle { get; private set; }
        public int DropRowHandle { get; private set; }
        public object SourceItem { get; private set; }
        public object DropItem { get; private set; }
        internal void Set(DataGridView grid, int sourceRowHandle, int dropRowHandle) {
            SourceRowHandle = sourceRowHandle;
            DropRowHandle = dropRowHandle;
            SourceItem = grid.GetRowItem(sourceRowHandle);
            DropItem = grid.GetRowItem(dropRowHandle);
            Cancel = false;
        }
        internal void Clear() {
            // Clear leaves Cancel as the last handler set it; Set resets it.
            SourceItem = DropItem = null;
            SourceRowHandle = DropRowHandle = DataGridView.InvalidRowHandle;
        }
    }

    public class CompleteRowDragDropEventArgs : EventArgs {
        public int SourceRowHandle { get; private set; }
        public int DropRowHandle { get; private set; }
        public object Item { get; private set; }
        internal void Set(DataGridView grid, int sourceRowHandle, int dropRowHandle) {
            SourceRowHandle = sourceRowHandle;
            DropRowHandle = dropRowHandle;
            // Item is looked up by the drop handle, not the source handle.
            Item = grid.GetRowItem(dropRowHandle);
        }
        internal void Clear() {
            Item = null;
            SourceRowHandle = DropRowHandle = DataGridView.InvalidRowHandle;
        }
    }

    public class SwipeItemShowingEventArgs : CancelEventArgs {
        public SwipeItem SwipeItem { get; private set; }
        public int RowHandle { get; private set; }
        public object Item { get; private set; }
        public bool IsStartSwipeItem { get; private set; }
        internal void Set(SwipeItem swipeItem, int rowHandle, object item, bool isStartSwipeItem) {
            SwipeItem = swipeItem;
            RowHandle = rowHandle;
            Item = item;
            IsStartSwipeItem = isStartSwipeItem;
            Cancel = false;
        }
        /// <summary>
        /// Clear goes through Set, so it also sets IsStartSwipeItem and Cancel to false.
        /// </summary>
        internal void Clear() => Set(null, DataGridView.InvalidRowHandle, null, false);
    }

    public class SwipeItemTapEventArgs : EventArgs {
        public SwipeItemTapEventArgs(int rowHandle, object item) {
            RowHandle = rowHandle;
            Item = item;
        }
        public int RowHandle { get; }
        public object Item { get; }
    }

    /// <summary>A cell's look, which CustomCellAppearance handlers may change.</summary>
    public class CustomCellAppearanceEventArgs : EventArgs {
        /// <summary>
        /// Item is fetched through this delegate on every read, so the row item is looked up only
        /// when a handler asks. Clear drops the delegate; Item is then null while Column and the
        /// colors keep their values.
        /// </summary>
        Func<object> getItem;
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public string FieldName => Column?.FieldName;
        public bool IsSelected { get; private set; }
        public object Item => getItem?.Invoke();
        public Color BackgroundColor { get; set; }
        public Color FontColor { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextDecorations TextDecorations { get; set; }
        internal void Set(GridColumnActualAppearance appearance, int rowHandle, GridColumn column, bool isSelected, Func<object> getItem) {
            RowHandle = rowHandle;
            Column = column;
            IsSelected = isSelected;
            this.getItem = getItem;
            BackgroundColor = appearance?.BackgroundColor;
            FontColor = appearance?.FontColor;
            // With no appearance, FontSize is 0, the colors and FontFamily are null, and
            // attributes and decorations are None.
            FontSize = appearance?.FontSize ?? 0;
            FontFamily = appearance?.FontFamily;
            FontAttributes = appearance?.FontAttributes ?? FontAttributes.None;
            TextDecorations = appearance?.TextDecorations ?? TextDecorations.None;
        }
        internal void Clear() => getItem = null;
    }

    public class AutoGeneratingColumnEventArgs : CancelEventArgs {
        public AutoGeneratingColumnEventArgs(GridColumn column) => Column = column;
        /// <summary>
        /// Column has a public setter, unlike most arguments here.
        /// </summary>
        public GridColumn Column { get; set; }
    }

    public class AutoCompleteColumnTextChangedEventArgs : EventArgs {
        public AutoCompleteColumnTextChangedEventArgs(Editors.AutoCompleteEdit editor, Editors.AutoCompleteEditTextChangeReason reason) {
            Editor = editor;
            Reason = reason;
        }
        public Editors.AutoCompleteEdit Editor { get; }
        /// <summary>
        /// Null when there is no editor.
        /// </summary>
        public string Text => Editor?.Text;
        public Editors.AutoCompleteEditTextChangeReason Reason { get; }
    }

    public enum DataGridElement { None, Row, GroupRow, ColumnHeader, TotalSummary, AutoFilterRow }
    public enum AutoGenerateColumnsMode { None, Auto, Add, Replace }
    public enum GridSortMode { None, Single, Multiple }
    public enum EditorShowMode { Never, Tap, DoubleTap, LongPress, TapSelectedRow }
    public enum FullSwipeMode { None, Start, End, Both }
    public enum FixedStyle { None, Start, End }
    public enum VisibilityState { Default, Visible, Collapsed }
    public enum RestoreCollectionsMode { Reset, Restore }
    public enum SwipeButtonLocation { Start, End }
}
