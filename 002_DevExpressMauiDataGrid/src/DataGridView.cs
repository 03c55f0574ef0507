/*
 * Declares the public face of a MAUI data grid control: bindable-property wrappers for its data
 * source, sorting, grouping, editing, filtering, drag-and-drop, layout and appearance settings,
 * the events it raises, and the private state the rest of the partial class works with. Each
 * property keeps its value only in its bindable property through GetValue and SetValue, with no
 * backing field, so bindings, styles and code all read and write one store. Editing state and
 * ActualFilterString are read-only to callers because they are written through property keys from
 * inside the class. Many event argument objects are created on first use and then reused. The
 * CustomCellAppearance event tracks whether any handler is attached and tells GridView when that
 * changes.
 */
using System;
using DevExpress.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using DevExpress.Data.Filtering;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Editors.Internal;
using System.Runtime.CompilerServices;
namespace DevExpress.Maui.DataGrid {
    [ContentProperty(nameof(Columns))]
    public partial class DataGridView : View, IDataGrid, IAppearanceOwner, IGridDataProvider, ICellDataProvider {
        /// <summary>
        /// Sentinel equal to int.MinValue (-2147483648), the smallest int; AutoFilterRowHandle sits
        /// one above it.
        /// </summary>
        public const int InvalidRowHandle = int.MinValue;
        /// <summary>
        /// This literal equals int.MinValue + 1, that is -2147483648 + 1, so the auto filter row's
        /// handle is next to InvalidRowHandle at the bottom of the int range and differs from it by
        /// exactly one.
        /// </summary>
        public const int AutoFilterRowHandle = -2147483647;
        /// <summary>
        /// Marker for height settings that have no explicit value; it is negative, so it never
        /// equals a real size, which is zero or more.
        /// </summary>
        public const double UnspecifiedHeight = -1;

        /// <summary>
        /// Typed as object and returned without a cast, so this getter accepts and returns any kind
        /// of source; conversion to something enumerable, if any, is left to whoever reads it.
        /// </summary>
        public object ItemsSource {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Like every bool setting below, the getter unboxes with a direct cast, so the value
        /// stored in the bindable property, including its default, must be a bool or the cast
        /// throws InvalidCastException.
        /// </summary>
        public bool AllowLiveDataShaping {
            get { return (bool)GetValue(AllowLiveDataShapingProperty); }
            set { SetValue(AllowLiveDataShapingProperty, value); }
        }
        /// <summary>
        /// Enum settings unbox the same way, so AutoGenerateColumnsModeProperty must hold an
        /// AutoGenerateColumnsMode value and not an int or string.
        /// </summary>
        public AutoGenerateColumnsMode AutoGenerateColumnsMode {
            get { return (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsModeProperty); }
            set { SetValue(AutoGenerateColumnsModeProperty, value); }
        }
        public bool AllowSort {
            get { return (bool)GetValue(AllowSortProperty); }
            set { SetValue(AllowSortProperty, value); }
        }
        public GridSortMode SortMode {
            get { return (GridSortMode)GetValue(SortModeProperty); }
            set { SetValue(SortModeProperty, value); }
        }
        public bool AllowGroupCollapse {
            get { return (bool)GetValue(AllowGroupCollapseProperty); }
            set { SetValue(AllowGroupCollapseProperty, value); }
        }
        public bool IsReadOnly {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        public EditorShowMode EditorShowMode {
            get { return (EditorShowMode)GetValue(EditorShowModeProperty); }
            set { SetValue(EditorShowModeProperty, value); }
        }
        public bool AutoExpandAllGroups {
            get { return (bool)GetValue(AutoExpandAllGroupsProperty); }
            set { SetValue(AutoExpandAllGroupsProperty, value); }
        }
        public AdvancedColumnLayout AdvancedColumnLayout {
            get { return (AdvancedColumnLayout)GetValue(AdvancedColumnLayoutProperty); }
            set { SetValue(AdvancedColumnLayoutProperty, value); }
        }
        /// <summary>
        /// Private wrapper, unlike its neighbours; it still reads and writes AllowGroupProperty, so
        /// a setter call here updates the same store that any binding on that property uses.
        /// </summary>
        bool AllowGroup {
            get { return (bool)GetValue(AllowGroupProperty); }
            set { SetValue(AllowGroupProperty, value); }
        }
        /// <summary>
        /// Also private, backed by AllowDeleteRowsProperty in the same way as AllowGroup.
        /// </summary>
        bool AllowDeleteRows {
            get { return (bool)GetValue(AllowDeleteRowsProperty); }
            set { SetValue(AllowDeleteRowsProperty, value); }
        }
        /// <summary>
        /// Private like the two above; the value is held only in AllowResizeColumnsProperty.
        /// </summary>
        bool AllowResizeColumns {
            get { return (bool)GetValue(AllowResizeColumnsProperty); }
            set { SetValue(AllowResizeColumnsProperty, value); }
        }
        public bool AllowInitiallySelectedRow {
            get { return (bool)GetValue(AllowInitiallySelectedRowProperty); }
            set { SetValue(AllowInitiallySelectedRowProperty, value); }
        }
        public SelectionMode SelectionMode {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }
        /// <summary>
        /// Selection by row handle as an int; InvalidRowHandle and AutoFilterRowHandle above are
        /// int values of the same kind.
        /// </summary>
        public int SelectedRowHandle {
            get { return (int)GetValue(SelectedRowHandleProperty); }
            set { SetValue(SelectedRowHandleProperty, value); }
        }
        /// <summary>
        /// Selection by data object, typed as object so an item of any type can be stored as is.
        /// </summary>
        public object SelectedItem {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        public bool AllowCascadeUpdate {
            get { return (bool)GetValue(AllowCascadeUpdateProperty); }
            set { SetValue(AllowCascadeUpdateProperty, value); }
        }
        public bool AllowCascadeTreeCreation {
            get { return (bool)GetValue(AllowCascadeTreeCreationProperty); }
            set { SetValue(AllowCascadeTreeCreationProperty, value); }
        }
        public bool AllowVirtualHorizontalScrolling {
            get { return (bool)GetValue(AllowVirtualHorizontalScrollingProperty); }
            set { SetValue(AllowVirtualHorizontalScrollingProperty, value); }
        }
        public bool IsVerticalScrollBarVisible {
            get { return (bool)GetValue(IsVerticalScrollBarVisibleProperty); }
            set { SetValue(IsVerticalScrollBarVisibleProperty, value); }
        }
        public bool IsHorizontalScrollBarVisible {
            get { return (bool)GetValue(IsHorizontalScrollBarVisibleProperty); }
            set { SetValue(IsHorizontalScrollBarVisibleProperty, value); }
        }
        public bool ReduceHeightToContent {
            get { return (bool)GetValue(ReduceHeightToContentProperty); }
            set { SetValue(ReduceHeightToContentProperty, value); }
        }
        /// <summary>
        /// Height values are doubles unboxed by cast, so the bindable property must store a double;
        /// an int default would fail the cast.
        /// </summary>
        public double RowHeight {
            get { return (double)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }
        public double GroupRowHeight {
            get { return (double)GetValue(GroupRowHeightProperty); }
            set { SetValue(GroupRowHeightProperty, value); }
        }
        public FullSwipeMode FullSwipeMode {
            get { return (FullSwipeMode)GetValue(FullSwipeModeProperty); }
            set { SetValue(FullSwipeModeProperty, value); }
        }
        public double ColumnHeaderHeight {
            get { return (double)GetValue(ColumnHeaderHeightProperty); }
            set { SetValue(ColumnHeaderHeightProperty, value); }
        }
        public bool IsColumnHeaderVisible {
            get { return (bool)GetValue(IsColumnHeaderVisibleProperty); }
            set { SetValue(IsColumnHeaderVisibleProperty, value); }
        }
        public bool ShowGroupedColumns {
            get { return (bool)GetValue(ShowGroupedColumnsProperty); }
            set { SetValue(ShowGroupedColumnsProperty, value); }
        }
        public bool IsPullToRefreshEnabled {
            get { return (bool)GetValue(IsPullToRefreshEnabledProperty); }
            set { SetValue(IsPullToRefreshEnabledProperty, value); }
        }
        public bool IsLoadMoreEnabled {
            get { return (bool)GetValue(IsLoadMoreEnabledProperty); }
            set { SetValue(IsLoadMoreEnabledProperty, value); }
        }
        public bool IsRefreshing {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }
        /// <summary>
        /// Commands are read back as ICommand by a reference cast, so a null command stays null and
        /// no command is created here.
        /// </summary>
        public ICommand PullToRefreshCommand {
            get { return (ICommand)GetValue(PullToRefreshCommandProperty); }
            set { SetValue(PullToRefreshCommandProperty, value); }
        }
        public ICommand LoadMoreCommand {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }
        public ICommand RowTapCommand {
            get { return (ICommand)GetValue(RowTapCommandProperty); }
            set { SetValue(RowTapCommandProperty, value); }
        }
        /// <summary>
        /// The getter reads IsEditingProperty, but the private setter must go through
        /// IsEditingPropertyKey, the key MAUI requires for writing a read-only bindable property;
        /// callers can read or bind to editing state but cannot change it.
        /// </summary>
        public bool IsEditing {
            get { return (bool)GetValue(IsEditingProperty); }
            private set { SetValue(IsEditingPropertyKey, value); }
        }
        /// <summary>
        /// Read-only in the same way as IsEditing; only code in this class holding
        /// EditColumnPropertyKey can assign the column being edited.
        /// </summary>
        public GridColumn EditColumn {
            get { return (GridColumn)GetValue(EditColumnProperty); }
            private set { SetValue(EditColumnPropertyKey, value); }
        }
        /// <summary>
        /// Written through EditRowHandlePropertyKey from inside the class only; the value is an int
        /// handle like SelectedRowHandle.
        /// </summary>
        public int EditRowHandle {
            get { return (int)GetValue(EditRowHandleProperty); }
            private set { SetValue(EditRowHandlePropertyKey, value); }
        }
        /// <summary>
        /// Private key-based setter again, so the edited data object is assigned only by this
        /// class.
        /// </summary>
        public object EditItem {
            get { return GetValue(EditItemProperty); }
            private set { SetValue(EditItemPropertyKey, value); }
        }
        public DataTemplate GroupRowTemplate {
            get { return (DataTemplate)GetValue(GroupRowTemplateProperty); }
            set { SetValue(GroupRowTemplateProperty, value); }
        }
        public DataTemplate ColumnHeaderContentTemplate {
            get { return (DataTemplate)GetValue(ColumnHeaderContentTemplateProperty); }
            set { SetValue(ColumnHeaderContentTemplateProperty, value); }
        }
        public DataTemplate TotalSummaryTemplate {
            get { return (DataTemplate)GetValue(TotalSummaryTemplateProperty); }
            set { SetValue(TotalSummaryTemplateProperty, value); }
        }
        public DataTemplate GroupCaptionTemplate {
            get { return (DataTemplate)GetValue(GroupCaptionTemplateProperty); }
            set { SetValue(GroupCaptionTemplateProperty, value); }
        }
        public DataTemplate SwipeItemTemplate {
            get { return (DataTemplate)GetValue(SwipeItemTemplateProperty); }
            set { SetValue(SwipeItemTemplateProperty, value); }
        }
        public bool AllowDragDropRows {
            get { return (bool)GetValue(AllowDragDropRowsProperty); }
            set { SetValue(AllowDragDropRowsProperty, value); }
        }
        public bool AllowDragDropSortedRows {
            get { return (bool)GetValue(AllowDragDropSortedRowsProperty); }
            set { SetValue(AllowDragDropSortedRowsProperty, value); }
        }
        /// <summary>
        /// Public, while RowDropPreviewTemplate below is internal, so callers can style only the
        /// drag preview.
        /// </summary>
        public DataTemplate RowDragPreviewTemplate {
            get { return (DataTemplate)GetValue(RowDragPreviewTemplateProperty); }
            set { SetValue(RowDragPreviewTemplateProperty, value); }
        }
        /// <summary>
        /// Internal: only code in this assembly can read or assign the drop preview template.
        /// </summary>
        internal DataTemplate RowDropPreviewTemplate {
            get { return (DataTemplate)GetValue(RowDropPreviewTemplateProperty); }
            set { SetValue(RowDropPreviewTemplateProperty, value); }
        }
        /// <summary>
        /// Filter as text; FilterExpression below holds one as a CriteriaOperator from
        /// DevExpress.Data.Filtering, and both are settable by callers.
        /// </summary>
        public string FilterString {
            get { return (string)GetValue(FilterStringProperty); }
            set { SetValue(FilterStringProperty, value); }
        }
        public CriteriaOperator FilterExpression {
            get { return (CriteriaOperator)GetValue(FilterExpressionProperty); }
            set { SetValue(FilterExpressionProperty, value); }
        }
        /// <summary>
        /// Unlike FilterString, this one has only a private setter through
        /// ActualFilterStringPropertyKey, so its value is set by this class and not by callers.
        /// </summary>
        public string ActualFilterString {
            get { return (string)GetValue(ActualFilterStringProperty); }
            private set { SetValue(ActualFilterStringPropertyKey, value); }
        }
        public bool ShowAutoFilterRow {
            get { return (bool)GetValue(ShowAutoFilterRowProperty); }
            set { SetValue(ShowAutoFilterRowProperty, value); }
        }
        public bool ShowFilterIcon {
            get { return (bool)GetValue(ShowFilterIconProperty); }
            set { SetValue(ShowFilterIconProperty, value); }
        }
        /// <summary>
        /// Stored as a double like the other heights; UnspecifiedHeight (-1) is the marker for no
        /// explicit value.
        /// </summary>
        public double AutoFilterRowHeight {
            get { return (double)GetValue(AutoFilterRowHeightProperty); }
            set { SetValue(AutoFilterRowHeightProperty, value); }
        }
        public Color FilterIconColor {
            get { return (Color)GetValue(FilterIconColorProperty); }
            set { SetValue(FilterIconColorProperty, value); }
        }
        public double FixedColumnSeparatorThickness {
            get { return (double)GetValue(FixedColumnSeparatorThicknessProperty); }
            set { SetValue(FixedColumnSeparatorThicknessProperty, value); }
        }
        /// <summary>
        /// Thickness is a struct, so the getter returns a copy; changing a field of the returned
        /// value does not change the grid until it is assigned back.
        /// </summary>
        public Thickness BorderThickness {
            get { return (Thickness)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }
        public Color BorderColor {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        public double VerticalLineThickness {
            get { return (double)GetValue(VerticalLineThicknessProperty); }
            set { SetValue(VerticalLineThicknessProperty, value); }
        }
        public Color IndicatorColor {
            get { return (Color)GetValue(IndicatorColorProperty); }
            set { SetValue(IndicatorColorProperty, value); }
        }
        public Color RowDragPreviewShadowColor {
            get { return (Color)GetValue(RowDragPreviewShadowColorProperty); }
            set { SetValue(RowDragPreviewShadowColorProperty, value); }
        }
        public double TotalSummaryHeight {
            get { return (double)GetValue(TotalSummaryHeightProperty); }
            set { SetValue(TotalSummaryHeightProperty, value); }
        }
        public VisibilityState TotalSummaryVisibility {
            get { return (VisibilityState)GetValue(TotalSummaryVisibilityProperty); }
            set { SetValue(TotalSummaryVisibilityProperty, value); }
        }
        public DataTemplate GroupSummaryTemplate {
            get { return (DataTemplate)GetValue(GroupSummaryTemplateProperty); }
            set { SetValue(GroupSummaryTemplateProperty, value); }
        }
        public RestoreCollectionsMode RestoreCollectionsMode {
            get { return (RestoreCollectionsMode)GetValue(RestoreCollectionsModeProperty); }
            set { SetValue(RestoreCollectionsModeProperty, value); }
        }
        public SwipeItemAppearance SwipeItemAppearance {
            get { return (SwipeItemAppearance)GetValue(SwipeItemAppearanceProperty); }
            set { SetValue(SwipeItemAppearanceProperty, value); }
        }
        public ColumnHeaderAppearance ColumnHeaderAppearance {
            get { return (ColumnHeaderAppearance)GetValue(ColumnHeaderAppearanceProperty); }
            set { SetValue(ColumnHeaderAppearanceProperty, value); }
        }
        public CellAppearance CellAppearance {
            get { return (CellAppearance)GetValue(CellAppearanceProperty); }
            set { SetValue(CellAppearanceProperty, value); }
        }
        public GroupRowAppearance GroupRowAppearance {
            get { return (GroupRowAppearance)GetValue(GroupRowAppearanceProperty); }
            set { SetValue(GroupRowAppearanceProperty, value); }
        }
        public TotalSummaryAppearance TotalSummaryAppearance {
            get { return (TotalSummaryAppearance)GetValue(TotalSummaryAppearanceProperty); }
            set { SetValue(TotalSummaryAppearanceProperty, value); }
        }

        /// <summary>
        /// Plain field-like events; the raise helpers below test them for null before invoking, so
        /// raising with no subscribers does nothing.
        /// </summary>
        public event EventHandler PullToRefresh;
        public event EventHandler LoadMore;
        /// <summary>
        /// Cancelable: RaiseAutoGeneratingColumn turns a handler's Cancel into a false result.
        /// </summary>
        public event EventHandler<AutoGeneratingColumnEventArgs> AutoGeneratingColumn;
        public event EventHandler<CustomFilterEventArgs> CustomFilter;
        public event EventHandler<CustomSortEventArgs> CustomSort;
        public event EventHandler<CustomGroupEventArgs> CustomGroup;
        public event EventHandler<CustomUnboundDataEventArgs> CustomUnboundData;
        public event EventHandler<CustomGroupDisplayTextEventArgs> CustomGroupDisplayText;
        public event EventHandler<CustomCellDisplayTextEventArgs> CustomCellDisplayText;
        public event EventHandler<CustomSummaryEventArgs> CustomSummary;
        /// <summary>
        /// Internal, so only code in this assembly can subscribe.
        /// </summary>
        internal event EventHandler<CustomizeCellEventArgs> CustomizeCell;
        /// <summary>
        /// Backing delegate for CustomCellAppearance; it is needed because that event declares its
        /// own add and remove accessors.
        /// </summary>
        EventHandler<CustomCellAppearanceEventArgs> customCellAppearance;
        /// <summary>
        /// The accessors keep ShouldRaiseCustomCellAppearance equal to whether any handler is
        /// attached. For example, adding two handlers sets the flag on the first add only, removing
        /// one leaves it true, and removing the second clears it. Each add and remove also asks
        /// GridView to refresh appearance.
        /// </summary>
        public event EventHandler<CustomCellAppearanceEventArgs> CustomCellAppearance {
            add {
                customCellAppearance += value;
                // Only the add that finds the flag false sets it and notifies GridView, so later
                // adds do not repeat the request update.
                if(!ShouldRaiseCustomCellAppearance) {
                    ShouldRaiseCustomCellAppearance = true;
                    // With the null-conditional call, a subscription made while GridView is null
                    // still records the flag; only the notification is skipped.
                    GridView?.UpdateShouldRequestCustomCellAppearance();
                }
                // Runs on every add, even when the flag was already true, so a newly added
                // handler's appearance takes effect.
                GridView?.UpdateAppearance();
            }
            remove {
                customCellAppearance -= value;
                // After removal the delegate is null only once its last handler is gone; removing
                // a handler that was never added leaves the chain unchanged and the flag true.
                if(customCellAppearance == null) {
                    ShouldRaiseCustomCellAppearance = false;
                    GridView?.UpdateShouldRequestCustomCellAppearance();
                }
                GridView?.UpdateAppearance();
            }
        }
        /// <summary>
        /// Set only by the CustomCellAppearance accessors above; other code can read it to skip
        /// building appearance arguments when nobody listens.
        /// </summary>
        internal bool ShouldRaiseCustomCellAppearance { get; private set; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<DataGridGestureEventArgs> Tap;
        public event EventHandler<DataGridGestureEventArgs> TapConfirmed;
        public event EventHandler<DataGridGestureEventArgs> DoubleTap;
        public event EventHandler<DataGridGestureEventArgs> LongPress;
        public event EventHandler<CancelRowEventArgs> GroupCollapsing;
        public event EventHandler<RowEventArgs> GroupCollapsed;
        public event EventHandler<CancelRowEventArgs> GroupExpanding;
        public event EventHandler<RowEventArgs> GroupExpanded;
        public event EventHandler<DragRowEventArgs> DragRow;
        public event EventHandler<DropRowEventArgs> DragRowOver;
        public event EventHandler<DropRowEventArgs> DropRow;
        public event EventHandler<CompleteRowDragDropEventArgs> CompleteRowDragDrop;
        public event EventHandler<SwipeItemShowingEventArgs> SwipeItemShowing;
        public event EventHandler<ValidateCellEventArgs> ValidateCell;
        public event EventHandler<ValidationErrorEventArgs> ValidationError;
        public event EventHandler<EditorShowingEventArgs> EditorShowing;

        /// <summary>
        /// Lazy cache: the first access creates the args object and stores it in
        /// customFilterEventArgs, and every later access returns that same instance rather than a
        /// new one. The other cached args properties below work the same way with their own fields.
        /// </summary>
        CustomFilterEventArgs CustomFilterEventArgs { get { return customFilterEventArgs ?? (customFilterEventArgs = new CustomFilterEventArgs()); } }
        CustomSummaryEventArgs CustomSummaryEventArgs { get { return customSummaryEventArgs ?? (customSummaryEventArgs = new CustomSummaryEventArgs()); } }
        SelectionChangedEventArgs SelectionChangedEventArgs { get { return selectionChangedEventArgs ?? (selectionChangedEventArgs = new SelectionChangedEventArgs()); } }
        DataGridGestureEventArgs DataGridGestureEventArgs { get { return dataGridGestureEventArgs ?? (dataGridGestureEventArgs = new DataGridGestureEventArgs()); } }
        CancelRowEventArgs CancelRowEventArgs { get { return cancelRowEventArgs ?? (cancelRowEventArgs = new CancelRowEventArgs()); } }
        RowEventArgs RowEventArgs { get { return rowEventArgs ?? (rowEventArgs = new RowEventArgs()); } }
        DragRowEventArgs DragRowEventArgs { get { return dragRowEventArgs ?? (dragRowEventArgs = new DragRowEventArgs()); } }
        DropRowEventArgs DropRowEventArgs { get { return dropRowEventArgs ?? (dropRowEventArgs = new DropRowEventArgs()); } }
        CompleteRowDragDropEventArgs CompleteRowDragDropEventArgs { get { return completeRowDragDropEventArgs ?? (completeRowDragDropEventArgs = new CompleteRowDragDropEventArgs()); } }
        SwipeItemShowingEventArgs SwipeItemShowingEventArgs { get { return swipeItemShowingEventArgs ?? (swipeItemShowingEventArgs = new SwipeItemShowingEventArgs()); } }
        ValidateCellEventArgs ValidateCellEventArgs { get { return validateCellEventArgs ?? (validateCellEventArgs = new ValidateCellEventArgs()); } }
        ValidationErrorEventArgs ValidationErrorEventArgs { get { return validationErrorEventArgs ?? (validationErrorEventArgs = new ValidationErrorEventArgs()); } }
        EditorShowingEventArgs EditorShowingEventArgs { get { return editorShowingEventArgs ?? (editorShowingEventArgs = new EditorShowingEventArgs()); } }
        CustomCellAppearanceEventArgs CustomCellAppearanceEventArgs { get { return customCellAppearanceEventArgs ?? (customCellAppearanceEventArgs = new CustomCellAppearanceEventArgs()); } }

        /// <summary>
        /// Sends EventArgs.Empty, the shared empty instance, since this event carries no data.
        /// </summary>
        void RaisePullToRefresh() {
            if(PullToRefresh != null)
                PullToRefresh(this, EventArgs.Empty);
        }
        /// <summary>
        /// Same null test and empty arguments as RaisePullToRefresh.
        /// </summary>
        void RaiseLoadMore() {
            if(LoadMore != null)
                LoadMore(this, EventArgs.Empty);
        }
        /// <summary>
        /// Returns whether the column should be kept. With no handler the result is true. With a
        /// handler, a new args object wraps gridColumn on each call, unlike the cached args, and
        /// the result is the inverse of Cancel, so a handler that sets Cancel makes it false.
        /// </summary>
        bool RaiseAutoGeneratingColumn(GridColumn gridColumn) {
            if(AutoGeneratingColumn != null) {
                AutoGeneratingColumnEventArgs args = new AutoGeneratingColumnEventArgs(gridColumn);
                AutoGeneratingColumn(this, args);
                return !args.Cancel;
            }
            return true;
        }

        /// <summary>
        /// Backing fields for the lazy args properties above; each is null until its property is
        /// first read.
        /// </summary>
        CustomFilterEventArgs customFilterEventArgs;
        CustomSummaryEventArgs customSummaryEventArgs;
        SelectionChangedEventArgs selectionChangedEventArgs;
        DataGridGestureEventArgs dataGridGestureEventArgs;
        CancelRowEventArgs cancelRowEventArgs;
        RowEventArgs rowEventArgs;
        DragRowEventArgs dragRowEventArgs;
        DropRowEventArgs dropRowEventArgs;
        CompleteRowDragDropEventArgs completeRowDragDropEventArgs;
        SwipeItemShowingEventArgs swipeItemShowingEventArgs;
        ValidateCellEventArgs validateCellEventArgs;
        ValidationErrorEventArgs validationErrorEventArgs;
        EditorShowingEventArgs editorShowingEventArgs;
        CustomCellAppearanceEventArgs customCellAppearanceEventArgs;
        /// <summary>
        /// Obsolete private fields, each bool paired with the handler field that follows it.
        /// </summary>
        [Obsolete]
        private bool useCustomUnboundColumnData;
        [Obsolete]
        private EventHandler<GridColumnDataEventArgs> customUnboundColumnData;
        [Obsolete]
        private bool useCustomizeCellDisplayText;
        [Obsolete]
        private EventHandler<CustomizeCellDisplayTextEventArgs> customizeCellDisplayText;
        [Obsolete]
        private bool useShowingEditor;
        [Obsolete]
        private EventHandler<ShowingEditorEventArgs> showingEditor;
        /// <summary>
        /// Readonly, so it is assigned only in a constructor or initializer and the reference stays
        /// fixed for the control's lifetime.
        /// </summary>
        readonly IDataGridDataProvider data;
        IList<GridColumn> autoGeneratedColumns;
        /// <summary>
        /// Written with its full namespace, which fixes the reference to the Internal type whatever
        /// other names the using directives bring into scope.
        /// </summary>
        DevExpress.Maui.DataGrid.Internal.SortingColumnManager sortingColumnManager;
        bool lockOnColumnsCollectionChanged;
        SelectionStrategyBase selectionStrategy;
        bool updateRowHandleFromFilter;
        /// <summary>
        /// Internal rather than private, so other types in the assembly can reach the current edit
        /// row view model.
        /// </summary>
        internal EditRowViewModel currentEditRowViewModel;
        /// <summary>
        /// Typed as object so it can hold an editor value of any type.
        /// </summary>
        object editorInitialValue;
        bool areRowsMoving;
    }
}
