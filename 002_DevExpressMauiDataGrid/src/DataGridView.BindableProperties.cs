/*
 * Declares the grid's bindable properties as static fields and routes each change to an instance
 * handler on the grid. Most properties are built by BindingUtils.Instance.CreateBindableProperty
 * from a getter expression, a default value and OneWay binding. Those that react pass a lambda
 * that casts the owning object back to DataGridView and calls a handler, sometimes with the
 * unboxed old and new values. Edit state and the actual filter string are read-only: a private key
 * is kept, so only this class can set them. The five appearance objects go through a
 * BindableRegistrar with typed change callbacks, and the static constructor registers the view's
 * handler type.
 */
#nullable enable
using DevExpress.Data.Filtering;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Color = Microsoft.Maui.Graphics.Color;
namespace DevExpress.Maui.DataGrid;
public partial class DataGridView : View, IDataGrid, IAppearanceOwner, IGridDataProvider, ICellDataProvider {
    #region BindableProperties
    /// <summary>
    /// The default is null, and any change calls OnItemsSourceChanged with no arguments, so that
    /// handler must read the new source from ItemsSource itself.
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.ItemsSource, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnItemsSourceChanged(), null);
    /// <summary>
    /// Defaults to false; the change handler gets no old or new value.
    /// </summary>
    public static readonly BindableProperty AllowLiveDataShapingProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowLiveDataShaping, false, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnAllowLiveDataShapingChanged(), null);
    /// <summary>
    /// No change callback is attached, so setting a new mode rebuilds nothing by itself; it only
    /// takes effect where other code reads AutoGenerateColumnsMode.
    /// </summary>
    public static readonly BindableProperty AutoGenerateColumnsModeProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AutoGenerateColumnsMode, AutoGenerateColumnsMode.Auto, BindingMode.OneWay, null, null, null, null, null);
    public static readonly BindableProperty AllowSortProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowSort, true, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// Old and new values are unboxed to GridSortMode before the call, so the handler can compare
    /// them, e.g. old Single and new Multiple.
    /// </summary>
    public static readonly BindableProperty SortModeProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.SortMode, GridSortMode.Single, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnSortModeChanged((GridSortMode)oldValue, (GridSortMode)newValue), null);
    public static readonly BindableProperty AllowGroupCollapseProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowGroupCollapse, true, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// Both flags are unboxed to bool, so the handler sees the direction of the switch, e.g. false
    /// to true when the grid becomes read-only.
    /// </summary>
    public static readonly BindableProperty IsReadOnlyProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.IsReadOnly, false, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnIsReadOnlyChanged((bool)oldValue, (bool)newValue), null);
    public static readonly BindableProperty EditorShowModeProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.EditorShowMode, EditorShowMode.Never, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// Defaults to true; the handler receives both old and new bools.
    /// </summary>
    public static readonly BindableProperty AutoExpandAllGroupsProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AutoExpandAllGroups, true, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnAutoExpandAllGroupsChanged((bool)oldValue, (bool)newValue), null);
    /// <summary>
    /// Only the previous layout is handed over, cast to AdvancedColumnLayout; the handler has to
    /// read the new one from the property.
    /// </summary>
    public static readonly BindableProperty AdvancedColumnLayoutProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AdvancedColumnLayout, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnAdvancedColumnLayoutChanged((AdvancedColumnLayout)oldValue), null);
    public static readonly BindableProperty AllowGroupProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowGroup, true, BindingMode.OneWay, null, null, null, null, null);
    public static readonly BindableProperty AllowDeleteRowsProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowDeleteRows, true, BindingMode.OneWay, null, null, null, null, null);
    public static readonly BindableProperty AllowResizeColumnsProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowResizeColumns, true, BindingMode.OneWay, null, null, null, null, null);
    public static readonly BindableProperty AllowInitiallySelectedRowProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowInitiallySelectedRow, true, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// Any selection mode change runs UpdateSelectionStrategy. The two selection properties below
    /// forward to whatever selectionStrategy holds when they change, so the order of setting mode
    /// and selection decides which strategy handles the selection.
    /// </summary>
    public static readonly BindableProperty SelectionModeProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.SelectionMode, SelectionMode.Single, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).UpdateSelectionStrategy(), null);
    /// <summary>
    /// Defaults to InvalidRowHandle. Each new handle is unboxed to int and passed to the current
    /// selectionStrategy, which must already be assigned when the value first changes; otherwise
    /// the dereference throws.
    /// </summary>
    public static readonly BindableProperty SelectedRowHandleProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.SelectedRowHandle, InvalidRowHandle, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).selectionStrategy.OnSelectedRowHandleChanged((int)newValue), null);
    /// <summary>
    /// The new item is forwarded as a plain object with no cast, so any value, including null,
    /// reaches the strategy.
    /// </summary>
    public static readonly BindableProperty SelectedItemProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.SelectedItem, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).selectionStrategy.OnSelectedItemChanged(newValue), null);
    /// <summary>
    /// The default comes from DataGridTestInitializer.AllowCascadeUpdateDefaultValue as it stands
    /// when DataGridView's static fields are initialized; later changes to that value do not alter
    /// this registration.
    /// </summary>
    public static readonly BindableProperty AllowCascadeUpdateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowCascadeUpdate, DataGridTestInitializer.AllowCascadeUpdateDefaultValue, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnAllowCascadeUpdateChanged(), null);
    public static readonly BindableProperty AllowCascadeTreeCreationProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowCascadeTreeCreation, false, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// Defaults to false; the handler takes no arguments and reads the current flag itself.
    /// </summary>
    public static readonly BindableProperty AllowVirtualHorizontalScrollingProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowVirtualHorizontalScrolling, false, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnAllowVirtualHorizontalScrollingChanged(), null);
    /// <summary>
    /// Vertical and horizontal visibility share OnScrollBarVisibilityChanged, which receives no
    /// values, so it has to re-read both flags.
    /// </summary>
    public static readonly BindableProperty IsVerticalScrollBarVisibleProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.IsVerticalScrollBarVisible, true, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnScrollBarVisibilityChanged(), null);
    public static readonly BindableProperty IsHorizontalScrollBarVisibleProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.IsHorizontalScrollBarVisible, true, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnScrollBarVisibilityChanged(), null);
    /// <summary>
    /// Defaults to false; any change calls OnReduceHeightToContentChanged.
    /// </summary>
    public static readonly BindableProperty ReduceHeightToContentProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.ReduceHeightToContent, false, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnReduceHeightToContentChanged(), null);
    /// <summary>
    /// RowHeight and GroupRowHeight share OnRowHeightChanged, which gets only the two doubles and
    /// not which property changed. The -1.0 default arrives as the old value on the first change,
    /// e.g. (-1.0, 48.0).
    /// </summary>
    public static readonly BindableProperty RowHeightProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.RowHeight, -1.0, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnRowHeightChanged((double)oldValue, (double)newValue), null);
    public static readonly BindableProperty GroupRowHeightProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.GroupRowHeight, -1.0, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnRowHeightChanged((double)oldValue, (double)newValue), null);
    public static readonly BindableProperty FullSwipeModeProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.FullSwipeMode, FullSwipeMode.Both, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// Header height and header visibility both call the parameterless UpdateColumnHeaderSettings,
    /// so it must read both values each time.
    /// </summary>
    public static readonly BindableProperty ColumnHeaderHeightProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.ColumnHeaderHeight, -1.0, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).UpdateColumnHeaderSettings(), null);
    public static readonly BindableProperty IsColumnHeaderVisibleProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.IsColumnHeaderVisible, true, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).UpdateColumnHeaderSettings(), null);
    /// <summary>
    /// Any change calls OnShowGroupedColumnsChanged with no arguments.
    /// </summary>
    public static readonly BindableProperty ShowGroupedColumnsProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.ShowGroupedColumns, false, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnShowGroupedColumnsChanged(), null);
    /// <summary>
    /// Enabling pull-to-refresh and enabling load-more each have their own parameterless handler.
    /// </summary>
    public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.IsPullToRefreshEnabled, false, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnIsPullToRefreshEnabledChanged(), null);
    public static readonly BindableProperty IsLoadMoreEnabledProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.IsLoadMoreEnabled, false, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnIsLoadMoreEnabledChanged(), null);
    /// <summary>
    /// IsRefreshing is writable and OneWay; each change calls OnIsRefreshingChanged.
    /// </summary>
    public static readonly BindableProperty IsRefreshingProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.IsRefreshing, false, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnIsRefreshingChanged(), null);
    /// <summary>
    /// Both values pass through an ICommand cast with as, so a null and a value that is not an
    /// ICommand both arrive as null. The handler gets the old command along with the new one.
    /// </summary>
    public static readonly BindableProperty PullToRefreshCommandProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.PullToRefreshCommand, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnPullToRefreshCommandChanged(oldValue as ICommand, newValue as ICommand), null);
    /// <summary>
    /// Same conversion as the pull-to-refresh command: a non-ICommand value reaches
    /// OnLoadMoreCommandChanged as null.
    /// </summary>
    public static readonly BindableProperty LoadMoreCommandProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.LoadMoreCommand, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnLoadMoreCommandChanged(oldValue as ICommand, newValue as ICommand), null);
    /// <summary>
    /// Stored with no change callback.
    /// </summary>
    public static readonly BindableProperty RowTapCommandProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.RowTapCommand, null, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// The key is private, so only DataGridView can set IsEditing through SetValue with it. Outside
    /// code can read it or bind to IsEditingProperty but cannot write it.
    /// </summary>
    static readonly BindablePropertyKey IsEditingPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly((DataGridView o) => o.IsEditing, false, BindingMode.OneWay, null, null, null);
    /// <summary>
    /// The public property comes from the key, so both name the same registration.
    /// </summary>
    public static readonly BindableProperty IsEditingProperty = IsEditingPropertyKey.BindableProperty;
    static readonly BindablePropertyKey EditColumnPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly((DataGridView o) => o.EditColumn, null, BindingMode.OneWay, null, null, null);
    public static readonly BindableProperty EditColumnProperty = EditColumnPropertyKey.BindableProperty;
    /// <summary>
    /// Defaults to InvalidRowHandle, the same default as SelectedRowHandle.
    /// </summary>
    static readonly BindablePropertyKey EditRowHandlePropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly((DataGridView o) => o.EditRowHandle, InvalidRowHandle, BindingMode.OneWay, null, null, null);
    public static readonly BindableProperty EditRowHandleProperty = EditRowHandlePropertyKey.BindableProperty;
    static readonly BindablePropertyKey EditItemPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly((DataGridView o) => o.EditItem, null, BindingMode.OneWay, null, null, null);
    public static readonly BindableProperty EditItemProperty = EditItemPropertyKey.BindableProperty;
    /// <summary>
    /// Each of the four template properties below has its own parameterless handler.
    /// </summary>
    public static readonly BindableProperty GroupRowTemplateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.GroupRowTemplate, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnGroupRowTemplateChanged(), null);
    public static readonly BindableProperty ColumnHeaderContentTemplateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.ColumnHeaderContentTemplate, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnColumnHeaderContentTemplateChanged(), null);
    public static readonly BindableProperty TotalSummaryTemplateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.TotalSummaryTemplate, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnTotalSummaryTemplateChanged(), null);
    public static readonly BindableProperty GroupCaptionTemplateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.GroupCaptionTemplate, null, BindingMode.OneWay, null, (x, oldValue, newValue) => ((DataGridView)x).OnGroupCaptionTemplateChanged(), null);
    /// <summary>
    /// The swipe item template has no change callback, and neither do the drag and drop settings
    /// and preview templates that follow.
    /// </summary>
    public static readonly BindableProperty SwipeItemTemplateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.SwipeItemTemplate, null, BindingMode.OneWay, null, null, null, null, null);
    public static readonly BindableProperty AllowDragDropRowsProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowDragDropRows, false, BindingMode.OneWay, null, null, null, null, null);
    public static readonly BindableProperty AllowDragDropSortedRowsProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AllowDragDropSortedRows, false, BindingMode.OneWay, null, null, null, null, null);
    public static readonly BindableProperty RowDragPreviewTemplateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.RowDragPreviewTemplate, null, BindingMode.OneWay, null, null, null, null, null);
    public static readonly BindableProperty RowDropPreviewTemplateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.RowDropPreviewTemplate, null, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// The old and new strings are cast to string and both passed to OnFilterStringChanged.
    /// </summary>
    public static readonly BindableProperty FilterStringProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.FilterString, string.Empty, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnFilterStringChanged((string)ov, (string)nv), null);
    /// <summary>
    /// Unlike FilterString, this handler receives neither value and must read FilterExpression
    /// itself.
    /// </summary>
    public static readonly BindableProperty FilterExpressionProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.FilterExpression, null, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnFilterExpressionChanged(), null);
    /// <summary>
    /// Old and new heights are unboxed to double, with -1.0 as the old value on the first change.
    /// </summary>
    public static readonly BindableProperty AutoFilterRowHeightProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.AutoFilterRowHeight, -1.0, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnAutoFilterRowHeightChanged((double)ov, (double)nv), null);
    /// <summary>
    /// Showing the auto filter row and showing the filter icon each call their own parameterless
    /// handler.
    /// </summary>
    public static readonly BindableProperty ShowAutoFilterRowProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.ShowAutoFilterRow, false, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnShowAutoFilterRowChanged(), null);
    public static readonly BindableProperty ShowFilterIconProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.ShowFilterIcon, true, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnShowFilterIconChanged(), null);
    /// <summary>
    /// Read-only like the edit state: outside code can read or bind to ActualFilterString, and only
    /// DataGridView, holding the private key, can set it.
    /// </summary>
    static readonly BindablePropertyKey ActualFilterStringPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly((DataGridView o) => o.ActualFilterString, string.Empty, BindingMode.OneWay, null, null, null);
    public static readonly BindableProperty ActualFilterStringProperty = ActualFilterStringPropertyKey.BindableProperty;
    /// <summary>
    /// Every plain appearance value from here through RowDragPreviewShadowColor calls the same
    /// parameterless OnAppearancePropertyChanged, so one refresh covers any of them, whichever
    /// changed.
    /// </summary>
    public static readonly BindableProperty FilterIconColorProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.FilterIconColor, DXColor.Default, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged(), null);
    public static readonly BindableProperty FixedColumnSeparatorThicknessProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.FixedColumnSeparatorThickness, -1.0, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged(), null);
    /// <summary>
    /// Defaults to a Thickness of 0.0 on every side.
    /// </summary>
    public static readonly BindableProperty BorderThicknessProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.BorderThickness, new Thickness(0.0), BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged(), null);
    public static readonly BindableProperty BorderColorProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.BorderColor, DXColor.Default, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged(), null);
    public static readonly BindableProperty VerticalLineThicknessProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.VerticalLineThickness, -1.0, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged(), null);
    public static readonly BindableProperty IndicatorColorProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.IndicatorColor, DXColor.Default, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged(), null);
    public static readonly BindableProperty RowDragPreviewShadowColorProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.RowDragPreviewShadowColor, DXColor.Default, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged(), null);
    /// <summary>
    /// A height change only refreshes the summary panel. The summaries are recalculated when
    /// visibility changes.
    /// </summary>
    public static readonly BindableProperty TotalSummaryHeightProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.TotalSummaryHeight, -1.0, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).UpdateTotalSummaryPanel(), null);
    /// <summary>
    /// Changing visibility first runs UpdateTotalSummaries(false) and then UpdateTotalSummaryPanel,
    /// so the panel is laid out from the updated summaries.
    /// </summary>
    public static readonly BindableProperty TotalSummaryVisibilityProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.TotalSummaryVisibility, VisibilityState.Default, BindingMode.OneWay, null, (x, ov, nv) => { ((DataGridView)x).UpdateTotalSummaries(false); ((DataGridView)x).UpdateTotalSummaryPanel(); }, null);
    /// <summary>
    /// The null-conditional call means a template set before GridView exists is stored without
    /// refreshing rows.
    /// </summary>
    public static readonly BindableProperty GroupSummaryTemplateProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.GroupSummaryTemplate, null, BindingMode.OneWay, null, delegate (BindableObject x, object ov, object nv) {
        ((DataGridView)x).GridView?.UpdateRows();
    }, null);
    /// <summary>
    /// Defaults to RestoreCollectionsMode.Reset; no change callback.
    /// </summary>
    public static readonly BindableProperty RestoreCollectionsModeProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.RestoreCollectionsMode, RestoreCollectionsMode.Reset, BindingMode.OneWay, null, null, null, null, null);
    /// <summary>
    /// Static field initializers run in textual order, so registrar must stay above the properties
    /// that call registrar.Create. Moved below them, it would still be null when they run.
    /// </summary>
    static readonly BindableRegistrar<DataGridView> registrar = BindableRegistrar.New<DataGridView>();
    /// <summary>
    /// Each new width is assigned to FixedColumnSeparatorThickness, so setting a width of 2.0 sets
    /// the thickness to 2.0. Nothing flows back: setting the thickness leaves this width as it was.
    /// </summary>
    public static readonly BindableProperty FixedColumnSeparatorWidthProperty = BindingUtils.Instance.CreateBindableProperty((DataGridView o) => o.FixedColumnSeparatorWidth, -1.0, BindingMode.OneWay, null, (x, ov, nv) => ((DataGridView)x).FixedColumnSeparatorThickness = (double)nv, null);
    /// <summary>
    /// Create takes a typed getter expression, WhenChanged attaches a callback that receives the
    /// DataGridView and the old and new values already typed, and AsProperty yields the
    /// BindableProperty. The declared type here is the nullable SwipeItemAppearance?.
    /// </summary>
    public static readonly BindableProperty SwipeItemAppearanceProperty = registrar.Create((Expression<Func<DataGridView, SwipeItemAppearance?>>)((DataGridView x) => x.SwipeItemAppearance)).WhenChanged(delegate (DataGridView it, SwipeItemAppearance? oldValue, SwipeItemAppearance? newValue) {
        it.OnItemAppearanceChanged(oldValue, newValue);
    } ).AsProperty();
    /// <summary>
    /// Uses the same OnItemAppearanceChanged as the other four appearance properties, passing the
    /// replaced object and the new one.
    /// </summary>
    public static readonly BindableProperty ColumnHeaderAppearanceProperty = registrar.Create((Expression<Func<DataGridView, ColumnHeaderAppearance>>)((DataGridView x) => x.ColumnHeaderAppearance)).WhenChanged(delegate (DataGridView it, ColumnHeaderAppearance? oldValue, ColumnHeaderAppearance? newValue) {
        it.OnItemAppearanceChanged(oldValue, newValue);
    } ).AsProperty();
    /// <summary>
    /// The old and new cell appearance objects go to OnItemAppearanceChanged.
    /// </summary>
    public static readonly BindableProperty CellAppearanceProperty = registrar.Create((Expression<Func<DataGridView, CellAppearance>>)((DataGridView x) => x.CellAppearance)).WhenChanged(delegate (DataGridView it, CellAppearance? oldValue, CellAppearance? newValue) {
        it.OnItemAppearanceChanged(oldValue, newValue);
    } ).AsProperty();
    /// <summary>
    /// Group row appearance follows the same path, with both objects passed on.
    /// </summary>
    public static readonly BindableProperty GroupRowAppearanceProperty = registrar.Create((Expression<Func<DataGridView, GroupRowAppearance>>)((DataGridView x) => x.GroupRowAppearance)).WhenChanged(delegate (DataGridView it, GroupRowAppearance? oldValue, GroupRowAppearance? newValue) {
        it.OnItemAppearanceChanged(oldValue, newValue);
    } ).AsProperty();
    /// <summary>
    /// Total summary appearance also goes through OnItemAppearanceChanged with the old and new
    /// objects.
    /// </summary>
    public static readonly BindableProperty TotalSummaryAppearanceProperty = registrar.Create((Expression<Func<DataGridView, TotalSummaryAppearance>>)((DataGridView x) => x.TotalSummaryAppearance)).WhenChanged(delegate (DataGridView it, TotalSummaryAppearance? oldValue, TotalSummaryAppearance? newValue) {
        it.OnItemAppearanceChanged(oldValue, newValue);
    } ).AsProperty();
    #endregion
    /// <summary>
    /// The static constructor runs once, after the static field initializers above and before the
    /// type is first used. It registers DataGridViewHandler as the handler for DataGridView through
    /// DevExpressHandlers.TryAddHandler.
    /// </summary>
    static DataGridView() {
        DevExpressHandlers.TryAddHandler<DataGridView, DataGridViewHandler>();
    }
}
