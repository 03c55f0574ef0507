/*
 * Raises the grid's customization, gesture, drag-and-drop, editing and validation events, and maps
 * older member names onto current ones. Most raisers follow one path: return a neutral default
 * when no handler is attached; otherwise fill a reused event-args instance, invoke the handlers,
 * read the handler's answer back, and clear the args in a finally block. The args instances live
 * either on the grid or on each GridColumn, so handlers should read them only during the call.
 * Obsolete events work through an adapter: the first subscription attaches one translating handler
 * to the matching new event.
 */
using System;
using System.ComponentModel;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
namespace DevExpress.Maui.DataGrid {
	#region DataGrid
	public partial class DataGridView : View, IDataGrid, IAppearanceOwner, DevExpress.Maui.DataGrid.Internal.IGridDataProvider, DevExpress.Maui.DataGrid.Internal.ICellDataProvider {
		[Obsolete("Use FixedColumnSeparatorThickness instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double FixedColumnSeparatorWidth {
			get => (double)GetValue(FixedColumnSeparatorWidthProperty);
			set => SetValue(FixedColumnSeparatorWidthProperty, value);
		}
		/// <summary>
		/// Passing true to Obsolete makes any compiled use an error; the throwing getter covers
		/// access that bypasses the compiler, such as reflection.
		/// </summary>
		[Obsolete("Use VisibleRowCount instead.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int RowCount { get => throw new NotSupportedException(); }
		/// <summary>
		/// Both names read and write AutoExpandAllGroups, so they always agree.
		/// </summary>
		[Obsolete("Use AutoExpandAllGroups instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool GroupsInitiallyExpanded {
			get => AutoExpandAllGroups;
			set => AutoExpandAllGroups = value;
		}
		[Obsolete("This property is not used anymore. The view is now updated asynchronously through Dispatcher. So, you can safely remove this property from your code.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsUpdateLocked { get; set; }
		/// <summary>
		/// visible is the grid's own filter verdict and comes back unchanged when no handler
		/// exists. A handler can override it: an item the filter rejected (visible = false) stays
		/// shown if the handler sets Visible to true. Clear runs in finally, so the shared args
		/// drop the item even when a handler throws.
		/// </summary>
		bool RaiseCustomRowFilter(int sourceIndex, object item, bool visible) {
			if(CustomFilter == null)
				return visible;
			try {
				CustomFilterEventArgs.Set(sourceIndex, item, visible);
				CustomFilter(this, CustomFilterEventArgs);
				return CustomFilterEventArgs.Visible;
			}
			finally {
				CustomFilterEventArgs.Clear();
			}
		}
		/// <summary>
		/// Returns null only when no handler is attached, so the caller can tell "no handler" apart
		/// from any integer the handler leaves in Result. The args instance belongs to the column
		/// being sorted.
		/// </summary>
		int? RaiseCustomColumnSort(GridColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2) {
			if(CustomSort == null)
				return null;
			CustomSortEventArgs args = column.CustomSortEventArgs;
			try {
				args.Set(sourceIndex1, sourceIndex2, value1, value2);
				CustomSort(this, args);
				return args.Result;
			}
			finally {
				args.Clear();
			}
		}
		/// <summary>
		/// As with sorting, null means no handler; otherwise the handler's GroupsEqual answer for
		/// the two source rows is returned.
		/// </summary>
		bool? RaiseCustomColumnGroup(GridColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2) {
			if(CustomGroup == null)
				return null;
			CustomGroupEventArgs args = column.CustomGroupEventArgs;
			try {
				args.Set(sourceIndex1, sourceIndex2, value1, value2);
				CustomGroup(this, args);
				return args.GroupsEqual;
			}
			finally {
				args.Clear();
			}
		}
		/// <summary>
		/// Read direction of unbound data (the final Set argument is true). The incoming value is
		/// returned untouched if nobody listens or if no column matches fieldName; otherwise the
		/// handler's replacement Value is returned. The row item is resolved from the source index
		/// before the handler runs.
		/// </summary>
		object RaiseGetCustomUnboundColumnData(string fieldName, int sourceIndex, object value) {
			if(CustomUnboundData == null)
				return value;
			GridColumn column = Columns[fieldName];
			if(column == null)
				return value;
			CustomUnboundDataEventArgs args = column.CustomUnboundDataEventArgs;
			try {
				args.Set(sourceIndex, GetRowItemBySourceIndex(sourceIndex), value, true);
				CustomUnboundData(this, args);
				return args.Value;
			}
			finally {
				args.Clear();
			}
		}
		/// <summary>
		/// Write direction (the flag is false): the handler receives the value to store, and
		/// nothing is read back.
		/// </summary>
		void RaiseSetCustomUnboundColumnData(string fieldName, int sourceIndex, object value) {
			if(CustomUnboundData == null)
				return;
			GridColumn column = Columns[fieldName];
			if(column == null)
				return;
			CustomUnboundDataEventArgs args = column.CustomUnboundDataEventArgs;
			try {
				args.Set(sourceIndex, GetRowItemBySourceIndex(sourceIndex), value, false);
				CustomUnboundData(this, args);
			}
			finally {
				args.Clear();
			}
		}
		/// <summary>
		/// Returns the handler's possibly rewritten text; without a handler, the displayText
		/// computed by the caller passes through.
		/// </summary>
		string RaiseCustomGroupDisplayText(GridColumn column, int rowHandle, object value, string displayText) {
			if(CustomGroupDisplayText == null)
				return displayText;
			CustomGroupDisplayTextEventArgs args = column.CustomGroupDisplayTextEventArgs;
			try {
				args.Set(rowHandle, value, displayText);
				CustomGroupDisplayText(this, args);
				return args.DisplayText;
			}
			finally {
				args.Clear();
			}
		}
		/// <summary>
		/// Same pattern as group text, using the column's cell-display-text args.
		/// </summary>
		string RaiseCustomCellDisplayText(GridColumn column, int rowHandle, object value, string displayText) {
			if(CustomCellDisplayText == null)
				return displayText;
			CustomCellDisplayTextEventArgs args = column.CustomCellDisplayTextEventArgs;
			try {
				args.Set(rowHandle, value, displayText);
				CustomCellDisplayText(this, args);
				return args.DisplayText;
			}
			finally {
				args.Clear();
			}
		}
		/// <summary>
		/// The caller builds and owns these args, so nothing is set or cleared here.
		/// </summary>
		void RaiseCustomizeCell(CustomizeCellEventArgs args) {
			if(CustomizeCell != null) {
				CustomizeCell(this, args);
			}
		}
		/// <summary>
		/// Unlike the other raisers, the args are filled only at the Start stage and cleared only
		/// at Finalize. One instance therefore carries state across every stage of a single summary
		/// calculation, and handlers are invoked for each stage, including the stages in between. A
		/// Start stage must come first, or the handlers see args that were not filled.
		/// </summary>
		void RaiseCustomSummary(DevExpress.Data.CustomSummaryEventArgs e) {
			if(CustomSummary == null)
				return;
			if(e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Start) {
				CustomSummaryEventArgs.Set(e);
			}
			CustomSummary(this, CustomSummaryEventArgs);
			if(e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Finalize) {
				CustomSummaryEventArgs.Clear();
			}
		}
		/// <summary>
		/// Snapshots SelectedRowHandle and SelectedItem at the moment of raising, so it should be
		/// called after the selection has been updated.
		/// </summary>
		void RaiseSelectionChanged() {
			if(SelectionChanged == null)
				return;
			try {
				SelectionChangedEventArgs.Set(SelectedRowHandle, SelectedItem);
				SelectionChanged(this, SelectionChangedEventArgs);
			}
			finally {
				SelectionChangedEventArgs.Clear();
			}
		}
		/// <summary>
		/// Tap, TapConfirmed, DoubleTap and LongPress all fill and clear the same
		/// DataGridGestureEventArgs instance.
		/// </summary>
		void RaiseTap(int rowHandle, string fieldName, DataGridElement element) {
			if(Tap == null)
				return;
			try {
				DataGridGestureEventArgs.Set(this, rowHandle, fieldName, element);
				Tap(this, DataGridGestureEventArgs);
			}
			finally {
				DataGridGestureEventArgs.Clear();
			}
		}
		void RaiseTapConfirmed(int rowHandle, string fieldName, DataGridElement element) {
			if(TapConfirmed == null)
				return;
			try {
				DataGridGestureEventArgs.Set(this, rowHandle, fieldName, element);
				TapConfirmed(this, DataGridGestureEventArgs);
			}
			finally {
				DataGridGestureEventArgs.Clear();
			}
		}
		void RaiseDoubleTap(int rowHandle, string fieldName, DataGridElement element) {
			if(DoubleTap == null)
				return;
			try {
				DataGridGestureEventArgs.Set(this, rowHandle, fieldName, element);
				DoubleTap(this, DataGridGestureEventArgs);
			}
			finally {
				DataGridGestureEventArgs.Clear();
			}
		}
		void RaiseLongPress(int rowHandle, string fieldName, DataGridElement element) {
			if(LongPress == null)
				return;
			try {
				DataGridGestureEventArgs.Set(this, rowHandle, fieldName, element);
				LongPress(this, DataGridGestureEventArgs);
			}
			finally {
				DataGridGestureEventArgs.Clear();
			}
		}
		/// <summary>
		/// Returns true to let the group collapse, so a handler cancels by setting Cancel. There is
		/// no finally block here, so CancelRowEventArgs is not cleared; it is shared with
		/// RaiseGroupExpanding.
		/// </summary>
		bool RaiseGroupCollapsing(int rowHandle) {
			if(GroupCollapsing == null)
				return true;
			CancelRowEventArgs.Set(rowHandle);
			GroupCollapsing(this, CancelRowEventArgs);
			return !CancelRowEventArgs.Cancel;
		}
		/// <summary>
		/// RowEventArgs is shared with RaiseGroupExpanded and is not cleared afterwards.
		/// </summary>
		void RaiseGroupCollapsed(int rowHandle) {
			if(GroupCollapsed == null)
				return;
			RowEventArgs.Set(rowHandle);
			GroupCollapsed(this, RowEventArgs);
		}
		bool RaiseGroupExpanding(int rowHandle) {
			if(GroupExpanding == null)
				return true;
			CancelRowEventArgs.Set(rowHandle);
			GroupExpanding(this, CancelRowEventArgs);
			return !CancelRowEventArgs.Cancel;
		}
		void RaiseGroupExpanded(int rowHandle) {
			if(GroupExpanded == null)
				return;
			RowEventArgs.Set(rowHandle);
			GroupExpanded(this, RowEventArgs);
		}
		/// <summary>
		/// true lets the drag start; a missing handler also allows it.
		/// </summary>
		bool RaiseDragRow(int rowHandle) {
			if(DragRow == null)
				return true;
			try {
				DragRowEventArgs.Set(this, rowHandle);
				DragRow(this, DragRowEventArgs);
				return !DragRowEventArgs.Cancel;
			}
			finally {
				DragRowEventArgs.Clear();
			}
		}
		/// <summary>
		/// DragRowOver and DropRow fill the same DropRowEventArgs. A true result accepts the target
		/// row handle for the hover or the drop.
		/// </summary>
		bool RaiseDragRowOver(int fromRowHandle, int toRowHandle) {
			if(DragRowOver == null)
				return true;
			try {
				DropRowEventArgs.Set(this, fromRowHandle, toRowHandle);
				DragRowOver(this, DropRowEventArgs);
				return !DropRowEventArgs.Cancel;
			}
			finally {
				DropRowEventArgs.Clear();
			}
		}
		bool RaiseDropRow(int fromRowHandle, int toRowHandle) {
			if(DropRow == null)
				return true;
			try {
				DropRowEventArgs.Set(this, fromRowHandle, toRowHandle);
				DropRow(this, DropRowEventArgs);
				return !DropRowEventArgs.Cancel;
			}
			finally {
				DropRowEventArgs.Clear();
			}
		}
		/// <summary>
		/// Notification only: the move has already been decided, so there is no Cancel to read.
		/// </summary>
		void RaiseCompleteRowDragDrop(int fromRowHandle, int toRowHandle) {
			if(CompleteRowDragDrop == null)
				return;
			try {
				CompleteRowDragDropEventArgs.Set(this, fromRowHandle, toRowHandle);
				CompleteRowDragDrop(this, CompleteRowDragDropEventArgs);
			}
			finally {
				CompleteRowDragDropEventArgs.Clear();
			}
		}
		/// <summary>
		/// true means the swipe item is shown. isStartSwipeItem tells handlers which side of the
		/// row the item belongs to.
		/// </summary>
		internal bool RaiseSwipeItemShowing(SwipeItem swipeItem, int rowHandle, object item, bool isStartSwipeItem) {
			if(SwipeItemShowing == null)
				return true;
			try {
				SwipeItemShowingEventArgs.Set(swipeItem, rowHandle, item, isStartSwipeItem);
				SwipeItemShowing(this, SwipeItemShowingEventArgs);
				return !SwipeItemShowingEventArgs.Cancel;
			}
			finally {
				SwipeItemShowingEventArgs.Clear();
			}
		}
		/// <summary>
		/// The handler receives both the proposed value and the value currently in the cell, which
		/// is read through GetCellValue before it runs. A null result means no error, which is also
		/// what a missing handler gives; a non-null ErrorContent is the error to report.
		/// </summary>
		string RaiseValidateCell(object value, string fieldName, int rowHandle) {
			if(ValidateCell == null)
				return null;
			try {
				ValidateCellEventArgs.Set(value, GetCellValue(rowHandle, fieldName), GetRowItem(rowHandle), fieldName, rowHandle);
				ValidateCell(this, ValidateCellEventArgs);
				return ValidateCellEventArgs.ErrorContent;
			}
			finally {
				ValidateCellEventArgs.Clear();
			}
		}
		/// <summary>
		/// No try/finally: the error text stays in the shared args after the call.
		/// </summary>
		void RaiseValidationError(string errorContent) {
			if(ValidationError == null)
				return;
			ValidationErrorEventArgs.Set(errorContent);
			ValidationError(this, ValidationErrorEventArgs);
		}
		/// <summary>
		/// The row item is looked up inside the try, so the args are cleared even if that lookup
		/// throws.
		/// </summary>
		bool RaiseEditorShowing(int rowHandle, string fieldName) {
			if(EditorShowing == null)
				return true;
			try {
				object item = GetRowItem(rowHandle);
				EditorShowingEventArgs.Set(rowHandle, fieldName, item);
				EditorShowing(this, EditorShowingEventArgs);
				return !EditorShowingEventArgs.Cancel;
			}
			finally {
				EditorShowingEventArgs.Clear();
			}
		}
		/// <summary>
		/// Converts a visible column position into its GridColumn and delegates to the overload
		/// below.
		/// </summary>
		internal CustomCellAppearanceEventArgs RaiseCustomCellAppearance(int rowVisibleIndex, int columnIndex) {
			GridColumn column = GetColumnByVisibleIndex(columnIndex);
			return RaiseCustomCellAppearance(rowVisibleIndex, column);
		}
		/// <summary>
		/// isSelected is computed by comparing the resolved row handle with SelectedRowHandle. The
		/// row item is passed as a delegate, so GetRowItem runs only if a handler asks for it. The
		/// args are filled even when customCellAppearance has no subscribers.
		/// </summary>
		internal CustomCellAppearanceEventArgs RaiseCustomCellAppearance(int rowVisibleIndex, GridColumn column) {
			try {
				int rowHandle = GetRowHandleByVisibleIndex(rowVisibleIndex);
				CustomCellAppearanceEventArgs.Set(column.ActualAppearance, rowHandle, column, rowHandle == SelectedRowHandle, () => GetRowItem(rowHandle));
				customCellAppearance?.Invoke(this, CustomCellAppearanceEventArgs);
			}
			finally {
				CustomCellAppearanceEventArgs.Clear();
			}
			return CustomCellAppearanceEventArgs;
		}
		#region obsolete
		/// <summary>
		/// Each obsolete method below forwards one-to-one to its renamed replacement and adds no
		/// logic.
		/// </summary>
		[Obsolete("Use GetRowItem instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetItem(int itemHandle) => GetRowItem(itemHandle);
		[Obsolete("Use GetRowItemBySourceIndex instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetItemBySourceIndex(int sourceItemIndex) => GetRowItemBySourceIndex(sourceItemIndex);
		[Obsolete("Use GetRowVisibleIndex instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetVisibleIndexByRowHandle(int rowHandle) => GetRowVisibleIndex(rowHandle);
		[Obsolete("Use GetRowSourceIndex instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetSourceRowIndex(int rowHandle) => GetRowSourceIndex(rowHandle);
		[Obsolete("Use FindRowHandle instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int FindRowByValue(string fieldName, object value) => FindRowHandle(fieldName, value);
		[Obsolete("Use FindRowHandle instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int FindRowByItem(object item) => FindRowHandle(item);
		[Obsolete("Use FindRowHandle instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int FindRow(Predicate<object> predicate) => FindRowHandle(predicate);
		[Obsolete("Use MoveRow instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void MoveItem(int fromRowHandle, int toRowHandle, Action completion = null) => MoveRow(fromRowHandle, toRowHandle, completion);
		[Obsolete("Use GetGroupDisplayText instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string GetGroupDisplayValue(int groupRowHandle) => GetGroupDisplayText(groupRowHandle);
#pragma warning disable 0419
		/// <summary>
		/// The flag ensures the translating handler is attached to CustomUnboundData only once,
		/// however many legacy handlers subscribe. The adapter converts the source index to a row
		/// handle and copies the legacy handlers' Value back into the new args. Removing a legacy
		/// handler does not detach the adapter; with an empty list, the ?.Invoke simply passes the
		/// value through.
		/// </summary>
		[Obsolete("Use CustomUnboundData instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<GridColumnDataEventArgs> CustomUnboundColumnData {
			add {
				if(!useCustomUnboundColumnData) {
					useCustomUnboundColumnData = true;
					CustomUnboundData += (s, e) => {
						var args = new GridColumnDataEventArgs(e.Column, e.Item, GetRowHandle(e.SourceIndex), e.Value, e.IsGetData);
						customUnboundColumnData?.Invoke(s, args);
						e.Value = args.Value;
					};
				}
				customUnboundColumnData += value;
			}
			remove {
				customUnboundColumnData -= value;
			}
		}
		/// <summary>
		/// Same adapter scheme: the legacy args receive the text and value plus a CellIndex built
		/// from the row handle and field name, and the resulting DisplayText is written back.
		/// </summary>
		[Obsolete("Use CustomCellDisplayText instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<CustomizeCellDisplayTextEventArgs> CustomizeCellDisplayText {
			add {
				if(!useCustomizeCellDisplayText) {
					useCustomizeCellDisplayText = true;
					CustomCellDisplayText += (s, e) => {
						var args = new CustomizeCellDisplayTextEventArgs() { DisplayText = e.DisplayText, Value = e.Value, Index = new CellIndex(e.RowHandle, e.Column.FieldName) };
						customizeCellDisplayText?.Invoke(s, args);
						e.DisplayText = args.DisplayText;
					};
				}
				customizeCellDisplayText += value;
			}
			remove {
				customizeCellDisplayText -= value;
			}
		}
		/// <summary>
		/// Both events use the same args type, so subscriptions pass straight through with no
		/// adapter.
		/// </summary>
		[Obsolete("Use CustomSummary instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<CustomSummaryEventArgs> CalculateCustomSummary {
			add {
				CustomSummary += value;
			}
			remove {
				CustomSummary -= value;
			}
		}
		/// <summary>
		/// Adapter for the legacy editor event: whatever Cancel the legacy handlers leave is copied
		/// onto the new args, which decides whether RaiseEditorShowing reports that the editor may
		/// open.
		/// </summary>
		[Obsolete("Use EditorShowing instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<ShowingEditorEventArgs> ShowingEditor {
			add {
				if(!useShowingEditor) {
					useShowingEditor = true;
					EditorShowing += (s, e) => {
						var args = new ShowingEditorEventArgs(e.RowHandle, e.FieldName, e.Item);
						showingEditor?.Invoke(s, args);
						e.Cancel = args.Cancel;
					};
				}
				showingEditor += value;
			}
			remove {
				showingEditor -= value;
			}
		}
#pragma warning restore 0419
		#endregion
	}
	#endregion DataGrid
}
