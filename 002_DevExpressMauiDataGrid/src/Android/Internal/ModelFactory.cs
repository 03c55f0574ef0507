/*
 * Translates a DataGridView into the configuration of the native Android grid. UpdateSettings is
 * the entry point: it sets the focused row, installs a GridAction, builds the model through
 * GetModel and then pushes the filter, size and colour settings. GetModel fills a GridControlModel
 * with a DataProvider over the grid, column models, swipe buttons and appearance values converted
 * to native colours and pixels. It then derives the row and column definitions of the cell layout
 * from each column's Row, Column and span values. GetEditFormColumnModels reuses the same column
 * models for the edit form, and GetMaxSpan keeps spans inside an AdvancedColumnLayout when one is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.DataGrid.Internal;
using Content = Android.Content;
namespace DevExpress.Maui.DataGrid.Android.Internal {
    public class ModelFactory {
        /// <summary>
        /// GetGridColumnModels returns one model per visible column in the same order, so models[i]
        /// belongs to VisibleColumns[i].
        /// </summary>
        public static List<DevExpress.Android.Grid.Editform.GridEditFormViewInfo> GetEditFormColumnModels(DataGridView formsGrid, Content.Context context, ICellDataProvider dataProvider) {
            var result = new List<DevExpress.Android.Grid.Editform.GridEditFormViewInfo>();
            var models = GetGridColumnModels(context, formsGrid, dataProvider);
            for(int i = 0; i < formsGrid.VisibleColumns.Count; i++) {
                var column = formsGrid.VisibleColumns[i];
                // A non-empty EditFormCaption takes precedence; otherwise the edit form shows the
                // column's ActualCaption.
                var editFormCaption = !string.IsNullOrEmpty(column.EditFormCaption) ? column.EditFormCaption : column.ActualCaption;
                result.Add(new DevExpress.Android.Grid.Editform.GridEditFormViewInfo(models[i], editFormCaption, column.ActualIsReadOnly));
            }
            return result;
        }
        public static GridControlModel GetModel(DataGridView formsGrid, GridControl gridView, Content.Context context) {
            var swipeItemModels = SwipeHelper.CreateSwipeButtonModels(formsGrid, context);
            var columnsData = GetGridColumnModels(context, formsGrid, formsGrid);
            // formsGrid serves both as the row data source wrapped by DataProvider and as the
            // ICellDataProvider of the column models. Sizes are converted from device-independent
            // units to pixels and truncated to int by the casts. The group row and group summary
            // providers are created only when the matching templates are set and are null
            // otherwise.
            var model = new GridControlModel(new DataProvider(formsGrid), columnsData, swipeItemModels, FormsToNativeConverter.ToNativeTotalSummaryAppearance(context, formsGrid), FormsToNativeConverter.ToNativeGroupRowAppearance(context, formsGrid)) {
                BorderThickness = FormsToNativeConverter.ToRect(context, formsGrid.ActualAppearance.BorderThickness),
                BorderColor = (int)NativeExtensions.DXToNative(formsGrid.ActualAppearance.BorderColor),
                IndicatorColor = (int)NativeExtensions.DXToNative(formsGrid.ActualAppearance.IndicatorColor),
                RowHeight = (int)NativeExtensions.DXToPixels(context, formsGrid.RowHeight),
                GroupRowHeight = (int)NativeExtensions.DXToPixels(context, formsGrid.GroupRowHeight),
                IsGridHeaderVisible = formsGrid.IsColumnHeaderVisible,
                GridHeaderHeight = (int)NativeExtensions.DXToPixels(context, formsGrid.ColumnHeaderHeight),
                IsGridFooterVisible = formsGrid.IsTotalSummaryVisible,
                GridFooterHeight = (int)NativeExtensions.DXToPixels(context, formsGrid.TotalSummaryHeight),
                IsLoadMoreEnabled = formsGrid.IsLoadMoreEnabled,
                IsPullToRefreshEnabled = formsGrid.IsPullToRefreshEnabled,
                IsCascadeUpdateEnabled = formsGrid.AllowCascadeUpdate,
                IsCascadeTreeCreationEnabled = formsGrid.AllowCascadeTreeCreation,
                IsHorizontalVirtualizationEnabled = formsGrid.AllowVirtualHorizontalScrolling,
                ColumnHeaderViewProvider = new ColumnHeaderViewProvider(context, formsGrid),
                TotalSummaryViewProvider = new TotalSummaryViewProvider(context, formsGrid),
                DragPreviewTemplateProvider = new DragPreviewTemplateProvider(context, formsGrid),
                GroupRowViewProvider = formsGrid.GroupRowTemplate != null ? new GroupRowViewProvider(context, formsGrid) : null,
                GroupRowSummaryViewProvider = formsGrid.GroupSummaryTemplate != null ? new GroupRowSummaryViewProvider(context, formsGrid) : null,
                GroupRowValueViewProvider = new GroupRowValueViewProvider(context, formsGrid),
                AllowEndFullSwipe = formsGrid.FullSwipeMode.HasFlag(FullSwipeMode.End),
                AllowStartFullSwipe = formsGrid.FullSwipeMode.HasFlag(FullSwipeMode.Start),
                VerticalScrollBarVisibility = formsGrid.IsVerticalScrollBarVisible,
                HorizontalScrollBarVisibility = formsGrid.IsHorizontalScrollBarVisible,
                RowDragPreviewShadowColor = (int)NativeExtensions.DXToNative(formsGrid.ActualAppearance.RowDragPreviewShadowColor),
            };
            // gridColumns and gridRows become the extent of the cell layout, that is, the largest
            // Column + span and Row + span over the visible columns.
            int gridColumns = 0;
            int gridRows = 0;
            bool useRows = false;
            for(int i = 0; i < formsGrid.VisibleColumns.Count; i++) {
                var column = formsGrid.VisibleColumns[i];
                // useRows records whether any column spans more than one row; it matters only in
                // the single-column check below.
                if(column.RowSpan > 1) {
                    useRows = true;
                }
                // For example, with no AdvancedColumnLayout, columns at Column 0 with span 2 and
                // at Column 1 with span 1 give max(0+2, 1+1) = 2 layout columns.
                int columnSpan = GetMaxSpan(formsGrid, () => formsGrid.AdvancedColumnLayout.ColumnDefinitions, column.Column, column.ColumnSpan);
                gridColumns = Math.Max(gridColumns, column.Column + columnSpan);
                int rowSpan = GetMaxSpan(formsGrid, () => formsGrid.AdvancedColumnLayout.RowDefinitions, column.Row, column.RowSpan);
                gridRows = Math.Max(gridRows, column.Row + rowSpan);
            }
            // This is the simple layout: no AdvancedColumnLayout and every column ends at layout
            // column 1, with either no multi-row spans or only one row. Each row then gets an auto
            // height and the column definitions are cleared. With no visible columns gridColumns
            // stays 0, so the else branch runs instead.
            if(formsGrid.AdvancedColumnLayout == null && gridColumns == 1 && (!useRows || gridRows == 1)) {
                // The last two arguments are the star and auto flags, in the order
                // GetGridRowDefinitions passes IsStar and IsAuto, so these rows are auto-sized.
                model.SetRowDefinitions(Enumerable.Range(0, gridRows).Select(i => new GridLength(1, 0, int.MaxValue, false, true)).ToArray());
                model.SetColumnDefinitions(null);
            }
            else {
                // With an AdvancedColumnLayout, the definition helpers take their counts from the
                // layout's definitions, and gridRows and gridColumns are not used.
                model.SetRowDefinitions(GetGridRowDefinitions(context, formsGrid, gridRows));
                model.SetColumnDefinitions(GetGridColumnDefinitions(context, formsGrid, gridColumns));
            }
            return model;
        }
        public static void UpdateSettings(DataGridView formsGrid, GridControl nativeGrid, Content.Context context) {
            // The selected row handle is turned into a visible index because the native grid
            // tracks focus by visible position.
            nativeGrid.FocusedRowIndex = formsGrid.GetRowVisibleIndex(formsGrid.SelectedRowHandle);
            nativeGrid.SetGridAction(new GridAction(formsGrid, context));
            // The model is rebuilt from the current grid state on each call, so changes to columns
            // or appearance reach the native grid through this call.
            nativeGrid.SetGridControlModel(GetModel(formsGrid, nativeGrid, context));
            nativeGrid.SetUpdateShouldRequestCustomCellStyle(formsGrid.ShouldRaiseCustomCellAppearance);
            nativeGrid.SetFilterRowVisible(formsGrid.ShowAutoFilterRow);
            // The pixel conversion here uses the native grid's own context rather than the context
            // parameter.
            nativeGrid.SetFilterRowHeight((int)NativeExtensions.DXToPixels(nativeGrid.Context, formsGrid.AutoFilterRowHeight));
            nativeGrid.SetShowFilterIcon(formsGrid.ShowFilterIcon);
            nativeGrid.SetFilterIconColor((int)NativeExtensions.DXToNative(formsGrid.ActualAppearance.FilterIconColor));
            nativeGrid.SetReduceHeightToContent(formsGrid.ReduceHeightToContent);
            nativeGrid.SetBackgroundColor(formsGrid.ActualAppearance.BackgroundColor.DXToNative());
            nativeGrid.MaximumHeight = nativeGrid.Context.DXMaxToPixels(formsGrid.MaximumHeightRequest);
            nativeGrid.MaximumWidth = nativeGrid.Context.DXMaxToPixels(formsGrid.MaximumWidthRequest);
        }
        /// <summary>
        /// The span is raised to at least 1. Without an AdvancedColumnLayout it is returned as is;
        /// otherwise it is cut at the end of the definition list. For example, with 3 definitions,
        /// index 2 and span 3 give min(3, 5) - 2 = 1. The list comes through a delegate so the
        /// definitions are read only when a layout exists.
        /// </summary>
        static int GetMaxSpan(DataGridView grid, Func<System.Collections.IList> getList, int index, int span) {
            span = Math.Max(1, span);
            if(grid.AdvancedColumnLayout == null)
                return span;
            return Math.Min(getList().Count, index + span) - index;
        }
        /// <summary>
        /// Layout definitions keep star widths as weights and convert absolute widths to pixels.
        /// Without a layout, maxColumnsCount equal star columns with weight 1 are produced.
        /// </summary>
        static GridLength[] GetGridColumnDefinitions(Content.Context context, DataGridView formsGrid, int maxColumnsCount) {
            var result = new List<GridLength>();
            if(formsGrid.AdvancedColumnLayout != null && formsGrid.AdvancedColumnLayout.ColumnDefinitions != null) {
                foreach(var column in formsGrid.AdvancedColumnLayout.ColumnDefinitions) {
                    var value = column.Width.IsStar ? column.Width.Value : NativeExtensions.DXToPixels(context, column.Width.Value);
                    result.Add(new GridLength(value, 0, int.MaxValue, column.Width.IsStar));
                }
            }
            else {
                for(int i = 0; i < maxColumnsCount; i++) {
                    result.Add(new GridLength(1, 50, int.MaxValue, true, false));
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Rows follow the column rules but also carry the auto flag. Without a layout, every
        /// generated row is auto-sized.
        /// </summary>
        static GridLength[] GetGridRowDefinitions(Content.Context context, DataGridView formsGrid, int maxRowsCount) {
            var result = new List<GridLength>();
            if(formsGrid.AdvancedColumnLayout != null && formsGrid.AdvancedColumnLayout.RowDefinitions != null) {
                foreach(var column in formsGrid.AdvancedColumnLayout.RowDefinitions) {
                    var value = column.Height.IsStar ? column.Height.Value : NativeExtensions.DXToPixels(context, column.Height.Value);
                    result.Add(new GridLength(value, 0, int.MaxValue, column.Height.IsStar, column.Height.IsAuto));
                }
            }
            else {
                for(int i = 0; i < maxRowsCount; i++) {
                    result.Add(new GridLength(1, 0, int.MaxValue, false, true));
                }
            }
            return result.ToArray();
        }
        public static GridColumnModel[] GetGridColumnModels(Content.Context context, DataGridView formsGrid, ICellDataProvider dataProvider) {
            var result = new List<GridColumnModel>();
            foreach(GridColumn column in formsGrid.VisibleColumns) {
                var width = FormsToNativeConverter.ToGridLength(column, context);
                // Only TextColumnBase columns supply their own LineBreakMode; other column types
                // get the default value of that bindable property.
                var headerLineBreakMode = column is TextColumnBase textColumn ? textColumn.LineBreakMode : (Microsoft.Maui.LineBreakMode)TextColumnBase.LineBreakModeProperty.DefaultValue;
                var nativeLineBreakMode = FormsToNativeConverter.ToNativeLineBreakMode(headerLineBreakMode);
                var columnSortOrder = FormsToNativeConverter.ToColumnSortOrder(column.SortOrder);
                var fixedStyle = FormsToNativeConverter.ToFixedStyle(column.FixedStyle);
                string fieldName = column.FieldName;
                var caption = column.ActualCaption;

                DevExpress.Android.Grid.Models.Columns.GridColumnModel columnModel;
                // The first matching case wins, and anything unmatched becomes a plain text column
                // with a standard editor. Image and picker models get no EditViewProvider here.
                switch(column) {
                    case TemplateColumn templateColumn:
                        // The display provider depends on the kind of DisplayTemplate. Editing
                        // goes through a ComplexEditViewProvider that holds both a template-based
                        // editor and the standard editor.
                        columnModel = new TemplateColumnModel(fieldName, caption, width, columnSortOrder, fixedStyle, nativeLineBreakMode, GetViewProviderForTemplateColumn(templateColumn, context, formsGrid, dataProvider),
                            new ComplexEditViewProvider(context, templateColumn, new TemplateEditViewProvider(context, formsGrid, dataProvider, templateColumn), new XamarinEditViewProvider(context, formsGrid, templateColumn, dataProvider)));
                        break;
                    case CheckBoxColumn checkColumn: {
                            var colModel = new CheckBoxColumnModel(fieldName, caption, width, columnSortOrder, fixedStyle) {
                                EditViewProvider = new XamarinEditViewProvider(context, formsGrid, column, dataProvider)
                            };
                            columnModel = colModel;
                        }
                        break;
                    case ImageColumn imageColumn:
                        columnModel = new ImageColumnModel(fieldName, caption, width, columnSortOrder, fixedStyle);
                        break;
                    // Date and time columns share one native DateTimeColumnModel.
                    case DateColumn dateColumn:
                    case TimeColumn timeColumn: {
                            var textModel = new DateTimeColumnModel(fieldName, caption, width, columnSortOrder, fixedStyle, nativeLineBreakMode);
                            textModel.EditViewProvider = new XamarinEditViewProvider(context, formsGrid, column, dataProvider);
                            columnModel = textModel;
                        }
                        break;
                    case AutoCompleteColumn autoCompleteColumn:
                    case ComboBoxColumn comboBoxColumn:
                    case NumberColumn numericColumn:
                    case TextColumn plainTextColumn: {
                            var textModel = new TextColumnModel(fieldName, caption, width, columnSortOrder, fixedStyle, nativeLineBreakMode);
                            textModel.EditViewProvider = new XamarinEditViewProvider(context, formsGrid, column, dataProvider);
                            columnModel = textModel;
                        }
                        break;
                    case PickerColumn pickerColumn: {
                            // Picker columns get a PickerDataProvider built over the same cell
                            // data provider.
                            columnModel = new PickerColumnModel(fieldName, caption, width, columnSortOrder, fixedStyle, new PickerDataProvider(context, pickerColumn, dataProvider), nativeLineBreakMode);
                        }
                        break;
                    default: {
                            var textModel = new TextColumnModel(fieldName, caption, width, columnSortOrder, fixedStyle, nativeLineBreakMode);
                            textModel.EditViewProvider = new XamarinEditViewProvider(context, formsGrid, column, dataProvider);
                            columnModel = textModel;
                        }
                        break;
                }
                // The settings from here on apply to every column model, whatever its type.
                columnModel.CustomAppearanceProvider = new CustomAppearanceProvider(formsGrid, column);
                columnModel.CellAppearance = FormsToNativeConverter.ToNativeCellAppearance(context, formsGrid, column);
                columnModel.SetHeaderAppearance(FormsToNativeConverter.ToNativeColumnHeaderAppearance(context, formsGrid, column));
                // A header without its own horizontal alignment inherits the column's content
                // alignment.
                columnModel.HorizontalHeaderAlignment = FormsToNativeConverter.ToContentAlignment(column.HorizontalHeaderAlignment ?? column.HorizontalContentAlignment);
                columnModel.HeaderCaptionLineBreakMode = FormsToNativeConverter.ToNativeLineBreakMode(column.HeaderCaptionLineBreakMode);
                columnModel.HorizontalContentAlignment = FormsToNativeConverter.ToContentAlignment(column.HorizontalContentAlignment);
                columnModel.VerticalContentAlignment = FormsToNativeConverter.ToContentAlignment(column.VerticalContentAlignment);
                columnModel.RowIndex = column.Row;
                // ColumnIndex is clamped to at least 0, while RowIndex is passed through
                // unchanged.
                columnModel.ColumnIndex = Math.Max(0, column.Column);
                // Spans are computed the same way as in GetModel, so each model's spans agree with
                // the layout extent derived there.
                columnModel.RowSpan = GetMaxSpan(formsGrid, () => formsGrid.AdvancedColumnLayout.RowDefinitions, column.Row, column.RowSpan);
                columnModel.ColumnSpan = GetMaxSpan(formsGrid, () => formsGrid.AdvancedColumnLayout.ColumnDefinitions, column.Column, column.ColumnSpan);
                columnModel.AllowAutoFilter = column.AllowAutoFilter;
                // The filter icon is shown only when auto filtering is allowed; otherwise it is
                // false, whatever ShowFilterIcon says.
                columnModel.SetShowFilterIcon(FormsToNativeConverter.ToBoolean(!column.AllowAutoFilter ? false : column.ShowFilterIcon));

                result.Add(columnModel);
            }
            return result.ToArray();
        }
        static DevExpress.Android.Grid.Providers.IViewProvider GetViewProviderForTemplateColumn(TemplateColumn column, Content.Context context, DataGridView formsGrid, ICellDataProvider dataProvider) {
            // DataTemplateSelector derives from DataTemplate, so it has to be matched first. The
            // selector provider also receives a TextCellViewProvider. A null or other
            // DisplayTemplate gives no view provider.
            switch(column.DisplayTemplate) {
                case Microsoft.Maui.Controls.DataTemplateSelector dataTemplateSelector:
                    return new TemplateSelectorViewProvider(context, formsGrid, dataProvider, column, new DevExpress.Android.Grid.Providers.TextCellViewProvider());
                case Microsoft.Maui.Controls.DataTemplate dataTemplate:
                    return new TemplateViewProvider(context, formsGrid, column);
                default:
                    return null;
            }
        }
    }
}
