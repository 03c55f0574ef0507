/*
 * Defines an abstract, bindable grid column that stores sorting, grouping, filtering, layout and
 * appearance settings as MAUI bindable properties. Almost every change callback ends in
 * RaiseAfterPropertyChanged, which publishes the property name on the internal
 * AfterPropertyChanged event, and the owner can sort those names with the static
 * IsPropertyAffects* helpers. Derived columns provide the cell editor through CreateEditorCore,
 * SetupEditor and SubscribeEditor, which CreateEditor calls in that order, and editor value
 * changes flow back into AutoFilterValue through ApplyAutoFilterValue. The column also works out
 * derived values (ActualCaption, ActualIsReadOnly, ActualAutoFilterCondition, the unbound CLR
 * type) and exposes a narrowed view of itself to the data layer through explicit IDataGrid.IColumn
 * members.
 */
namespace DevExpress.Maui.DataGrid {
    using System;
    using System.ComponentModel;
    using DevExpress.Maui.Core;
    using DevExpress.Maui.Core.Internal;
    using DevExpress.Maui.DataGrid.Internal;
    using DevExpress.Utils;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Deriving from BindableObject makes every setting below available to XAML bindings, and
    /// implementing IColumn explicitly lets the data layer read resolved values, such as the
    /// effective group interval, instead of the raw properties.
    /// </summary>
    public abstract class GridColumn : BindableObject, DevExpress.Maui.Core.Internal.IDataGrid.IColumn, DevExpress.Maui.Core.Internal.IAppearanceOwner {
        /// <summary>
        /// Default value of MinWidthProperty.
        /// </summary>
        internal const double minWidth = 50;
        /// <summary>
        /// defaultSortIndex (-1) is the initial value of SortIndexProperty.
        /// </summary>
        internal const int defaultSortIndex = -1, singleModeSortIndex = 1;
        /// <summary>
        /// Takes a name delivered by AfterPropertyChanged and returns true only for
        /// UnboundExpression and UnboundType, the two settings that change how unbound values are
        /// produced.
        /// </summary>
        internal static bool IsPropertyAffectsUnboundFields(string propertyName) {
            return propertyName == UnboundExpressionProperty.PropertyName || propertyName == UnboundTypeProperty.PropertyName;
        }
        /// <summary>
        /// "DisplayMember" and "ValueMember" are matched as literal strings because this class
        /// declares no such bindable properties. Any AfterPropertyChanged raised under those names
        /// therefore counts as affecting the filter.
        /// </summary>
        internal static bool IsPropertyAffectsFilter(string propertyName) {
            return propertyName == DisplayFormatProperty.PropertyName || propertyName == FieldNameProperty.PropertyName || propertyName == AutoFilterConditionProperty.PropertyName
                || propertyName == AutoFilterValueProperty.PropertyName || propertyName == AllowAutoFilterProperty.PropertyName || propertyName == FilterModeProperty.PropertyName
                || propertyName == ImmediateUpdateAutoFilterProperty.PropertyName || propertyName == "DisplayMember" || propertyName == "ValueMember";
        }
        /// <summary>
        /// Only cell padding, cell background and the font settings declared on TextColumnBase
        /// count as style changes. None of the Header* appearance properties are in this list, so a
        /// header color or font change returns false.
        /// </summary>
        internal static bool IsPropertyAffectsStyle(string propertyName) {
            return propertyName == PaddingProperty.PropertyName || propertyName == BackgroundColorProperty.PropertyName || propertyName == TextColumnBase.FontColorProperty.PropertyName 
                || propertyName == TextColumnBase.FontSizeProperty.PropertyName || propertyName == TextColumnBase.FontFamilyProperty.PropertyName 
                || propertyName == TextColumnBase.FontAttributesProperty.PropertyName || propertyName == TextColumnBase.TextDecorationsProperty.PropertyName;
        }
        /// <summary>
        /// Default is string.Empty, which gives UpdateActualCaption a non-null FieldName to split
        /// when no Caption is set. The change callback goes through OnFieldNameChanged so that
        /// ActualCaption is recomputed before listeners hear about FieldName.
        /// </summary>
        public static readonly BindableProperty FieldNameProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.FieldName, string.Empty, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).OnFieldNameChanged());
        /// <summary>
        /// Like most properties below, this one defaults to OneWay, and its change callback only
        /// forwards the property name to RaiseAfterPropertyChanged. Any extra reaction is left to
        /// whoever handles AfterPropertyChanged.
        /// </summary>
        public static readonly BindableProperty AllowSortProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool?>(o => o.AllowSort, default(bool?), BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(AllowSortProperty.PropertyName));
        public static readonly BindableProperty SortIndexProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.SortIndex, defaultSortIndex, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(SortIndexProperty.PropertyName));
        public static readonly BindableProperty SortOrderProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataSortOrder>(o => o.SortOrder, DataSortOrder.None, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(SortOrderProperty.PropertyName));
        /// <summary>
        /// The trailing delegate gets the default from the virtual GetDefaultSortMode, so a derived
        /// column can pick its own default sort mode without redeclaring the property.
        /// </summary>
        public static readonly BindableProperty SortModeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataSortMode>(o => o.SortMode, DataSortMode.Value, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(SortModeProperty.PropertyName), null, null, x => ((GridColumn)x).GetDefaultSortMode());
        public static readonly BindableProperty IsGroupedProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.IsGrouped, false, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(IsGroupedProperty.PropertyName));
        public static readonly BindableProperty GroupIntervalProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataGroupInterval>(o => o.GroupInterval, DataGroupInterval.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(GroupIntervalProperty.PropertyName));
        /// <summary>
        /// UnboundType and UnboundExpression share the OnUnboundTypeChanged callback, so a change
        /// to either raises both names.
        /// </summary>
        public static readonly BindableProperty UnboundTypeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, UnboundDataType>(o => o.UnboundType, UnboundDataType.Bound, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).OnUnboundTypeChanged());
        /// <summary>
        /// Changing only the expression still raises UnboundExpression followed by UnboundType,
        /// because the callback is OnUnboundTypeChanged.
        /// </summary>
        public static readonly BindableProperty UnboundExpressionProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.UnboundExpression, string.Empty, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).OnUnboundTypeChanged());
        /// <summary>
        /// Both the field and its wrapper are non-public, so grouping permission is not part of the
        /// public surface. Derived columns reach it through the protected AllowGroup property.
        /// </summary>
        static readonly BindableProperty AllowGroupProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DefaultBoolean>(o => o.AllowGroup, DefaultBoolean.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(AllowGroupProperty.PropertyName));
        public static readonly BindableProperty IsVisibleProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.IsVisible, true, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(IsVisibleProperty.PropertyName));
        public static readonly BindableProperty IsReadOnlyProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.IsReadOnly, false, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(IsReadOnlyProperty.PropertyName));
        /// <summary>
        /// Routed through OnCaptionChanged so that ActualCaption follows Caption.
        /// </summary>
        public static readonly BindableProperty CaptionProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.Caption, string.Empty, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).OnCaptionChanged(o, n));
        /// <summary>
        /// The default comes from the virtual GetDefaultDisplayText, which returns an empty string
        /// here, so derived columns can supply a type-specific format.
        /// </summary>
        public static readonly BindableProperty DisplayFormatProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.DisplayFormat, string.Empty, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).OnDisplayFormatChanged(), null, null, x => ((GridColumn)x).GetDefaultDisplayText());
        /// <summary>
        /// No change callback is registered, so changing EditFormCaption raises no
        /// AfterPropertyChanged notification.
        /// </summary>
        public static readonly BindableProperty EditFormCaptionProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.EditFormCaption, string.Empty, BindingMode.OneWay);
        /// <summary>
        /// The default is null rather than string.Empty, unlike the other string properties in this
        /// class.
        /// </summary>
        public static readonly BindableProperty GroupCaptionDisplayFormatProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.GroupCaptionDisplayFormat, null, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(GroupCaptionDisplayFormatProperty.PropertyName));
        public static readonly BindableProperty AllowAutoFilterProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.AllowAutoFilter, true, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(AllowAutoFilterProperty.PropertyName));
        public static readonly BindableProperty ImmediateUpdateAutoFilterProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.ImmediateUpdateAutoFilter, true, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(ImmediateUpdateAutoFilterProperty.PropertyName));
        public static readonly BindableProperty AutoFilterConditionProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataFilterCondition>(o => o.AutoFilterCondition, DataFilterCondition.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(AutoFilterConditionProperty.PropertyName));
        public static readonly BindableProperty AutoFilterValueProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, object>(o => o.AutoFilterValue, null, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(AutoFilterValueProperty.PropertyName));
        public static readonly BindableProperty FilterModeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataFilterMode>(o => o.FilterMode, DataFilterMode.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(FilterModeProperty.PropertyName));
        public static readonly BindableProperty ShowFilterIconProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool?>(o => o.ShowFilterIcon, default(bool?), BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(ShowFilterIconProperty.PropertyName));
        public static readonly BindableProperty RowProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.Row, 0, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(RowProperty.PropertyName));
        public static readonly BindableProperty RowSpanProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.RowSpan, 1, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(RowSpanProperty.PropertyName));
        public static readonly BindableProperty ColumnProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.Column, 0, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(ColumnProperty.PropertyName));
        public static readonly BindableProperty ColumnSpanProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.ColumnSpan, 1, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(ColumnSpanProperty.PropertyName));
        /// <summary>
        /// Default is GridLength.Star.
        /// </summary>
        public static readonly BindableProperty WidthProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, GridLength>(o => o.Width, GridLength.Star, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(WidthProperty.PropertyName));
        /// <summary>
        /// Default is minWidth (50). Together with MaxWidthProperty, this value is only stored and
        /// announced here; this class does not clamp Width between the two.
        /// </summary>
        public static readonly BindableProperty MinWidthProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, double>(o => o.MinWidth, minWidth, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(MinWidthProperty.PropertyName));
        public static readonly BindableProperty MaxWidthProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, double>(o => o.MaxWidth, double.MaxValue, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(MaxWidthProperty.PropertyName));
        public static readonly BindableProperty FixedStyleProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, FixedStyle>(o => o.FixedStyle, FixedStyle.None, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(FixedStyleProperty.PropertyName));
        /// <summary>
        /// Nullable alignment. Its default comes from the virtual
        /// GetDefaultHorizontalHeaderAlignment, which returns null in this class.
        /// </summary>
        public static readonly BindableProperty HorizontalHeaderAlignmentProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, TextAlignment?>(o => o.HorizontalHeaderAlignment, null, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HorizontalHeaderAlignmentProperty.PropertyName), null, null, x => ((GridColumn)x).GetDefaultHorizontalHeaderAlignment());
        /// <summary>
        /// The defaults of the two content alignments come from virtual getters (Start and Center
        /// here), so derived columns can align their cells differently.
        /// </summary>
        public static readonly BindableProperty HorizontalContentAlignmentProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, TextAlignment>(o => o.HorizontalContentAlignment, TextAlignment.Start, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HorizontalContentAlignmentProperty.PropertyName), null, null, x => ((GridColumn)x).GetDefaultHorizontalContentAlignment());
        public static readonly BindableProperty VerticalContentAlignmentProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, TextAlignment>(o => o.VerticalContentAlignment, TextAlignment.Center, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(VerticalContentAlignmentProperty.PropertyName), null, null, x => ((GridColumn)x).GetDefaultVerticalContentAlignment());
        public static readonly BindableProperty HeaderCaptionLineBreakModeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, LineBreakMode>(o => o.HeaderCaptionLineBreakMode, LineBreakMode.WordWrap, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderCaptionLineBreakModeProperty.PropertyName));
        /// <summary>
        /// The default is new Thickness(-1), with every side set to -1 rather than 0.
        /// HeaderPaddingProperty below uses the same default.
        /// </summary>
        public static readonly BindableProperty PaddingProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Thickness>(o => o.Padding, new Thickness(-1), BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(PaddingProperty.PropertyName));
        public static readonly BindableProperty HeaderPaddingProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Thickness>(o => o.HeaderPadding, new Thickness(-1), BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderPaddingProperty.PropertyName));
        /// <summary>
        /// Every color property defaults to DXColor.Default rather than a concrete color.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.BackgroundColor, DXColor.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(BackgroundColorProperty.PropertyName));
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.HeaderBackgroundColor, DXColor.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderBackgroundColorProperty.PropertyName));
        public static readonly BindableProperty HeaderBorderColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.HeaderBorderColor, DXColor.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderBorderColorProperty.PropertyName));
        public static readonly BindableProperty HeaderBottomBorderColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.HeaderBottomBorderColor, DXColor.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderBottomBorderColorProperty.PropertyName));
        public static readonly BindableProperty HeaderFontColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.HeaderFontColor, DXColor.Default, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderFontColorProperty.PropertyName));
        /// <summary>
        /// Default header font size is 0.
        /// </summary>
        public static readonly BindableProperty HeaderFontSizeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, double>(o => o.HeaderFontSize, 0d, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderFontSizeProperty.PropertyName));
        public static readonly BindableProperty HeaderTextDecorationsProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, TextDecorations>(o => o.HeaderTextDecorations, TextDecorations.None, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderTextDecorationsProperty.PropertyName));
        public static readonly BindableProperty HeaderFontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.HeaderFontFamily, string.Empty, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderFontFamilyProperty.PropertyName));
        public static readonly BindableProperty HeaderFontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, FontAttributes>(o => o.HeaderFontAttributes, FontAttributes.None, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderFontAttributesProperty.PropertyName));
        public static readonly BindableProperty HeaderContentTemplateProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataTemplate>(o => o.HeaderContentTemplate, null, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(HeaderContentTemplateProperty.PropertyName));
        public static readonly BindableProperty GroupCaptionTemplateProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataTemplate>(o => o.GroupCaptionTemplate, null, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(GroupCaptionTemplateProperty.PropertyName));
        public static readonly BindableProperty TotalSummaryTemplateProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataTemplate>(o => o.TotalSummaryTemplate, null, BindingMode.OneWay, null, (x, o, n) => ((GridColumn)x).RaiseAfterPropertyChanged(TotalSummaryTemplateProperty.PropertyName));

        /// <summary>
        /// The CLR wrappers only cast GetValue and forward to SetValue. All side effects live in
        /// the property callbacks above, so a binding or a direct SetValue triggers the same
        /// notifications as these setters.
        /// </summary>
        public string FieldName { get { return (string)GetValue(FieldNameProperty); } set { SetValue(FieldNameProperty, value); } }
        public bool? AllowSort { get { return (bool?)GetValue(AllowSortProperty); } set { SetValue(AllowSortProperty, value); } }
        public int SortIndex { get { return (int)GetValue(SortIndexProperty); } set { SetValue(SortIndexProperty, value); } }
        public DataSortOrder SortOrder { get { return (DataSortOrder)GetValue(SortOrderProperty); } set { SetValue(SortOrderProperty, value); } }
        public DataSortMode SortMode { get { return (DataSortMode)GetValue(SortModeProperty); } set { SetValue(SortModeProperty, value); } }
        public bool IsGrouped { get { return (bool)GetValue(IsGroupedProperty); } set { SetValue(IsGroupedProperty, value); } }
        public DataGroupInterval GroupInterval { get { return (DataGroupInterval)GetValue(GroupIntervalProperty); } set { SetValue(GroupIntervalProperty, value); } }
        public UnboundDataType UnboundType { get { return (UnboundDataType)GetValue(UnboundTypeProperty); } set { SetValue(UnboundTypeProperty, value); } }
        public string UnboundExpression { get { return (string)GetValue(UnboundExpressionProperty); } set { SetValue(UnboundExpressionProperty, value); } }
        protected DefaultBoolean AllowGroup { get { return (DefaultBoolean)GetValue(AllowGroupProperty); } set { SetValue(AllowGroupProperty, value); } }
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public string DisplayFormat { get { return (string)GetValue(DisplayFormatProperty); } set { SetValue(DisplayFormatProperty, value); } }
        public string EditFormCaption { get { return (string)GetValue(EditFormCaptionProperty); } set { SetValue(EditFormCaptionProperty, value); } }
        public string GroupCaptionDisplayFormat { get { return (string)GetValue(GroupCaptionDisplayFormatProperty); } set { SetValue(GroupCaptionDisplayFormatProperty, value); } }
        public bool AllowAutoFilter { get { return (bool)GetValue(AllowAutoFilterProperty); } set { SetValue(AllowAutoFilterProperty, value); } }
        public bool ImmediateUpdateAutoFilter { get { return (bool)GetValue(ImmediateUpdateAutoFilterProperty); } set { SetValue(ImmediateUpdateAutoFilterProperty, value); } }
        public DataFilterCondition AutoFilterCondition { get { return (DataFilterCondition)GetValue(AutoFilterConditionProperty); } set { SetValue(AutoFilterConditionProperty, value); } }
        public object AutoFilterValue { get { return GetValue(AutoFilterValueProperty); } set { SetValue(AutoFilterValueProperty, value); } }
        public DataFilterMode FilterMode { get { return (DataFilterMode)GetValue(FilterModeProperty); } set { SetValue(FilterModeProperty, value); } }
        public bool? ShowFilterIcon { get { return (bool?)GetValue(ShowFilterIconProperty); } set { SetValue(ShowFilterIconProperty, value); } }
        public int Row { get { return (int)GetValue(RowProperty); } set { SetValue(RowProperty, value); } }
        public int RowSpan { get { return (int)GetValue(RowSpanProperty); } set { SetValue(RowSpanProperty, value); } }
        public int Column { get { return (int)GetValue(ColumnProperty); } set { SetValue(ColumnProperty, value); } }
        public int ColumnSpan { get { return (int)GetValue(ColumnSpanProperty); } set { SetValue(ColumnSpanProperty, value); } }
        /// <summary>
        /// Lets XAML give Width as a string, which GridLengthTypeConverter turns into a GridLength.
        /// </summary>
        [TypeConverter(typeof(GridLengthTypeConverter))]
        public GridLength Width { get { return (GridLength)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double MinWidth { get { return (double)GetValue(MinWidthProperty); } set { SetValue(MinWidthProperty, value); } }
        public double MaxWidth { get { return (double)GetValue(MaxWidthProperty); } set { SetValue(MaxWidthProperty, value); } }
        public FixedStyle FixedStyle { get { return (FixedStyle)GetValue(FixedStyleProperty); } set { SetValue(FixedStyleProperty, value); } }
        public TextAlignment HorizontalContentAlignment { get { return (TextAlignment)GetValue(HorizontalContentAlignmentProperty); } set { SetValue(HorizontalContentAlignmentProperty, value); } }
        public TextAlignment? HorizontalHeaderAlignment { get { return (TextAlignment?)GetValue(HorizontalHeaderAlignmentProperty); } set { SetValue(HorizontalHeaderAlignmentProperty, value); } }
        public TextAlignment VerticalContentAlignment { get { return (TextAlignment)GetValue(VerticalContentAlignmentProperty); } set { SetValue(VerticalContentAlignmentProperty, value); } }
        public LineBreakMode HeaderCaptionLineBreakMode { get { return (LineBreakMode)GetValue(HeaderCaptionLineBreakModeProperty); } set { SetValue(HeaderCaptionLineBreakModeProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public Thickness HeaderPadding { get { return (Thickness)GetValue(HeaderPaddingProperty); } set { SetValue(HeaderPaddingProperty, value); } }
        public Color BackgroundColor { get { return (Color)GetValue(BackgroundColorProperty); } set { SetValue(BackgroundColorProperty, value); } }
        public Color HeaderFontColor { get { return (Color)GetValue(HeaderFontColorProperty); } set { SetValue(HeaderFontColorProperty, value); } }
        public Color HeaderBackgroundColor { get { return (Color)GetValue(HeaderBackgroundColorProperty); } set { SetValue(HeaderBackgroundColorProperty, value); } }
        public Color HeaderBorderColor { get { return (Color)GetValue(HeaderBorderColorProperty); } set { SetValue(HeaderBorderColorProperty, value); } }
        public Color HeaderBottomBorderColor { get { return (Color)GetValue(HeaderBottomBorderColorProperty); } set { SetValue(HeaderBottomBorderColorProperty, value); } }
        /// <summary>
        /// FontSizeConverter lets XAML give the header size as a number or as a named font size.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double HeaderFontSize { get { return (double)GetValue(HeaderFontSizeProperty); } set { SetValue(HeaderFontSizeProperty, value); } }
        public TextDecorations HeaderTextDecorations { get { return (TextDecorations)GetValue(HeaderTextDecorationsProperty); } set { SetValue(HeaderTextDecorationsProperty, value); } }
        public string HeaderFontFamily { get { return (string)GetValue(HeaderFontFamilyProperty); } set { SetValue(HeaderFontFamilyProperty, value); } }
        public FontAttributes HeaderFontAttributes { get { return (FontAttributes)GetValue(HeaderFontAttributesProperty); } set { SetValue(HeaderFontAttributesProperty, value); } }
        public DataTemplate HeaderContentTemplate { get { return (DataTemplate)GetValue(HeaderContentTemplateProperty); } set { SetValue(HeaderContentTemplateProperty, value); } }
        public DataTemplate GroupCaptionTemplate { get { return (DataTemplate)GetValue(GroupCaptionTemplateProperty); } set { SetValue(GroupCaptionTemplateProperty, value); } }
        public DataTemplate TotalSummaryTemplate { get { return (DataTemplate)GetValue(TotalSummaryTemplateProperty); } set { SetValue(TotalSummaryTemplateProperty, value); } }

        /// <summary>
        /// The constructor does not compute this value. It is assigned only in UpdateActualCaption,
        /// which runs from the FieldName and Caption change callbacks.
        /// </summary>
        public string ActualCaption { get; private set; }
        /// <summary>
        /// True for every UnboundType except Bound, including Object.
        /// </summary>
        public bool IsUnbound { get { return UnboundType != UnboundDataType.Bound; } }
        /// <summary>
        /// Created once in the constructor with this column as its owner, and never replaced.
        /// </summary>
        public GridColumnActualAppearance ActualAppearance { get; }

        /// <summary>
        /// The setter returns early when the same Type is assigned, so OnFieldTypeChanged runs only
        /// when the field type actually changes.
        /// </summary>
        protected internal Type FieldType {
            get { return fieldType; }
            set {
                if(fieldType == value) return;
                fieldType = value;
                OnFieldTypeChanged();
            }
        }
        /// <summary>
        /// Taken into account only once FieldType is known; see ActualIsReadOnly.
        /// </summary>
        protected internal bool FieldIsReadOnly { get; set; }
        protected internal bool IsAutoGenerated { get; set; }
        /// <summary>
        /// Value that ActualAutoFilterCondition uses in place of DataFilterCondition.Default.
        /// Derived columns may override it.
        /// </summary>
        protected virtual DataFilterCondition DefaultAutoFilterCondition { get { return DataFilterCondition.Equals; } }
        /// <summary>
        /// Checks in priority order: a read-only parent wins, then a read-only field (only when
        /// FieldType is set), then the column's own IsReadOnly. Example: IsReadOnly=false,
        /// FieldType=typeof(string) and FieldIsReadOnly=true gives true. With FieldType null, the
        /// same flags give false.
        /// </summary>
        protected internal virtual bool ActualIsReadOnly {
            get {
                if(IsParentReadOnly) return true;
                if(FieldType != null && FieldIsReadOnly) return true;
                return IsReadOnly;
            }
        }
        /// <summary>
        /// Owning view. IAppearanceOwner.IsLoaded reads it and treats a missing parent as not
        /// loaded.
        /// </summary>
        internal DataGridView Parent { get; set; }
        internal bool HasFixedSeparator { get; set; }
        internal bool IsParentReadOnly { get; set; }
        /// <summary>
        /// Replaces the Default marker with DefaultAutoFilterCondition. Example:
        /// AutoFilterCondition=Default in a column that does not override it gives Equals, while
        /// any explicit condition is returned unchanged.
        /// </summary>
        internal DataFilterCondition ActualAutoFilterCondition {
            get {
                if(AutoFilterCondition == DataFilterCondition.Default)
                    return DefaultAutoFilterCondition;
                return AutoFilterCondition;
            }
        }

        /// <summary>
        /// Backing field for FieldType. It is kept separate from the bindable properties so that
        /// assigning it raises no AfterPropertyChanged.
        /// </summary>
        Type fieldType;
        /// <summary>
        /// Caches for the event-args objects that the lazy properties further down create on first
        /// use. After that, the same instance is handed out on every access.
        /// </summary>
        CustomSortEventArgs customSortEventArgs;
        CustomGroupEventArgs customGroupEventArgs;
        CustomUnboundDataEventArgs customUnboundDataEventArgs;
        CustomGroupDisplayTextEventArgs customGroupDisplayTextEventArgs;
        CustomCellDisplayTextEventArgs customCellDisplayTextEventArgs;

        /// <summary>
        /// Reads the current value out of an editor that CreateEditorCore produced.
        /// OnEditorValueChanged relies on it to feed the auto filter.
        /// </summary>
        internal abstract object GetEditValue(VisualElement editableView);
        internal abstract void OnOpenEditableView(VisualElement editableView);
        internal abstract void UpdateEditableViewContent(VisualElement editableView, object value);
        /// <summary>
        /// May return null; CreateEditor then returns null without calling SetupEditor or
        /// SubscribeEditor. isAutoRow tells the implementation whether the editor is for the
        /// auto-filter row.
        /// </summary>
        protected abstract VisualElement CreateEditorCore(bool isAutoRow);
        protected abstract void SetupEditor(VisualElement editableView, bool isAutoRow);
        protected abstract void SubscribeEditor(VisualElement editableView, bool isAutoRow);
        internal abstract void Accept(IGridColumnVisitor visitor);
        /// <summary>
        /// Only builds ActualAppearance. ActualCaption stays unset until FieldName or Caption
        /// changes.
        /// </summary>
        public GridColumn() {
            ActualAppearance = new GridColumnActualAppearance(this);
        }
        /// <summary>
        /// Default provider for DisplayFormatProperty; the base class returns an empty format.
        /// </summary>
        protected virtual string GetDefaultDisplayText() {
            return string.Empty;
        }
        protected virtual TextAlignment? GetDefaultHorizontalHeaderAlignment() {
            return null;
        }
        protected virtual TextAlignment GetDefaultHorizontalContentAlignment() {
            return TextAlignment.Start;
        }
        protected virtual TextAlignment GetDefaultVerticalContentAlignment() {
            return TextAlignment.Center;
        }
        protected virtual DataSortMode GetDefaultSortMode() {
            return DataSortMode.Value;
        }
        /// <summary>
        /// Collapses GroupInterval to the intervals this column supports. DisplayText and
        /// Alphabetical pass through unchanged, while Default and every other member become Value.
        /// For example, GroupInterval=Default gives Value. This is what the data layer sees through
        /// IColumn.GroupInterval.
        /// </summary>
        protected virtual DataGroupInterval CalculateActualColumnGroupInterval() {
            if(GroupInterval == DataGroupInterval.Default)
                return DataGroupInterval.Value;
            else if(GroupInterval == DataGroupInterval.DisplayText || GroupInterval == DataGroupInterval.Alphabetical)
                return GroupInterval;
            return DataGroupInterval.Value;
        }
        /// <summary>
        /// ActualCaption is updated before the notification, so an AfterPropertyChanged handler
        /// already sees the new caption.
        /// </summary>
        protected virtual void OnFieldNameChanged() {
            UpdateActualCaption();
            RaiseAfterPropertyChanged(FieldNameProperty.PropertyName);
        }
        /// <summary>
        /// Empty hook called by the FieldType setter after each actual change.
        /// </summary>
        protected virtual void OnFieldTypeChanged() {
        }
        protected void OnDisplayFormatChanged() {
            RaiseAfterPropertyChanged(DisplayFormatProperty.PropertyName);
        }
        /// <summary>
        /// Raises UnboundExpression and then UnboundType, whichever of the two changed.
        /// IsPropertyAffectsUnboundFields returns true for either name, so a listener may react
        /// twice to one change.
        /// </summary>
        protected virtual void OnUnboundTypeChanged() {
            OnUnboundExpressionChanged();
            RaiseAfterPropertyChanged(UnboundTypeProperty.PropertyName);
        }
        void OnUnboundExpressionChanged() {
            RaiseAfterPropertyChanged(UnboundExpressionProperty.PropertyName);
        }
        /// <summary>
        /// Recomputes ActualCaption and then announces Caption. The old and new values passed in
        /// are not used.
        /// </summary>
        void OnCaptionChanged(object oldValue, object newValue) {
            UpdateActualCaption();
            RaiseAfterPropertyChanged(CaptionProperty.PropertyName);
        }
        /// <summary>
        /// A non-empty Caption wins. Otherwise the text after the last '.' in FieldName is passed
        /// to SplitPascalCaseString. Example: "Customer.FirstName" has its last dot at index 8, so
        /// "FirstName" is split. "Order." gives an empty string. OnPropertyChanged is called by
        /// hand because ActualCaption is a plain property, not a bindable one.
        /// </summary>
        void UpdateActualCaption() {
            if(!string.IsNullOrEmpty(Caption)) {
                ActualCaption = Caption;
            } else {
                string text = FieldName;
                int index = text.LastIndexOf('.');
                if(index >= 0 && index < text.Length)
                    text = text.Substring(index + 1);
                text = Core.Internal.SplitStringHelper.SplitPascalCaseString(text);
                ActualCaption = text;
            }
            OnPropertyChanged("ActualCaption");
        }
        /// <summary>
        /// For unbound columns the type comes from UnboundType. For bound columns it is FieldType,
        /// which stays null until something assigns it.
        /// </summary>
        internal Type GetColumnDataType() {
            return IsUnbound ? GetUnboundColumnType() : FieldType;
        }
        /// <summary>
        /// Maps each listed UnboundDataType to its CLR type. Object and any unlisted member both
        /// map to typeof(object).
        /// </summary>
        Type GetUnboundColumnType() {
            switch(UnboundType) {
                case UnboundDataType.Boolean:
                    return typeof(bool);
                case UnboundDataType.DateTime:
                    return typeof(DateTime);
                case UnboundDataType.Decimal:
                    return typeof(decimal);
                case UnboundDataType.Integer:
                    return typeof(int);
                case UnboundDataType.String:
                    return typeof(string);
                case UnboundDataType.Object:
                default:
                    return typeof(object);
            }
        }

        /// <summary>
        /// Internal channel the owner listens to. It is raised after the column has updated its own
        /// derived state, such as ActualCaption.
        /// </summary>
        internal event PropertyChangedEventHandler AfterPropertyChanged;
        /// <summary>
        /// Gives internal callers access to the protected BindableObject.SetValue, for example to
        /// set properties that have no public setter path.
        /// </summary>
        internal void SetValueCore(BindableProperty property, object value) => SetValue(property, value);
        /// <summary>
        /// The event args are allocated only when at least one handler is attached.
        /// </summary>
        protected void RaiseAfterPropertyChanged(string propertyName) {
            if(AfterPropertyChanged != null) {
                PropertyChangedEventArgs eventArgs = new PropertyChangedEventArgs(propertyName);
                AfterPropertyChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Each of these creates its args object on first access with this column as owner, then
        /// returns that same cached instance. Callers must not keep an instance across raises and
        /// expect it to stay unchanged.
        /// </summary>
        internal CustomSortEventArgs CustomSortEventArgs { get { return customSortEventArgs ?? (customSortEventArgs = new CustomSortEventArgs(this)); } }
        internal CustomGroupEventArgs CustomGroupEventArgs { get { return customGroupEventArgs ?? (customGroupEventArgs = new CustomGroupEventArgs(this)); } }
        internal CustomUnboundDataEventArgs CustomUnboundDataEventArgs { get { return customUnboundDataEventArgs ?? (customUnboundDataEventArgs = new CustomUnboundDataEventArgs(this)); } }
        internal CustomGroupDisplayTextEventArgs CustomGroupDisplayTextEventArgs { get { return customGroupDisplayTextEventArgs ?? (customGroupDisplayTextEventArgs = new CustomGroupDisplayTextEventArgs(this)); } }
        internal CustomCellDisplayTextEventArgs CustomCellDisplayTextEventArgs { get { return customCellDisplayTextEventArgs ?? (customCellDisplayTextEventArgs = new CustomCellDisplayTextEventArgs(this)); } }

        /// <summary>
        /// The condition reduces to AllowAutoFilter &amp;&amp; (ImmediateUpdateAutoFilter ||
        /// isComplete). An empty string is stored as null. Example: ImmediateUpdateAutoFilter=false
        /// and isComplete=false leaves AutoFilterValue unchanged, and clearing the editor text to
        /// "" sets AutoFilterValue to null.
        /// </summary>
        internal void ApplyAutoFilterValue(object value, bool isComplete) {
            if(AllowAutoFilter && (ImmediateUpdateAutoFilter || (!ImmediateUpdateAutoFilter && isComplete))) {
                AutoFilterValue = object.Equals(value, string.Empty) ? null : value;
            }
        }
        /// <summary>
        /// Set from outside and readable only inside the class. OnValueChanged forwards any editor
        /// event to it and does nothing while it is null.
        /// </summary>
        internal Action ValueChangedAction { private get; set; }
        /// <summary>
        /// Matches the EventHandler signature, so a derived column can attach it directly to an
        /// editor event. The sender and args are ignored.
        /// </summary>
        protected void OnValueChanged(object sender, EventArgs e) {
            ValueChangedAction?.Invoke();
        }
        /// <summary>
        /// Always passes isComplete=false, so when ImmediateUpdateAutoFilter is off, typing in the
        /// editor does not change AutoFilterValue. Only a caller passing true commits the value.
        /// </summary>
        protected void OnEditorValueChanged(VisualElement editableView) {
            ApplyAutoFilterValue(GetEditValue(editableView), false);
        }
        /// <summary>
        /// isAutoRow is true only when rowHandle equals DataGridView.AutoFilterRowHandle.
        /// Subscribing comes last, so events fired while SetupEditor initializes the view do not
        /// reach the handlers that SubscribeEditor attaches.
        /// </summary>
        internal VisualElement CreateEditor(int rowHandle) {
            bool isAutoRow = rowHandle == DataGridView.AutoFilterRowHandle;
            VisualElement editableView = CreateEditorCore(isAutoRow);
            if(editableView == null)
                return null;
            SetupEditor(editableView, isAutoRow);
            SubscribeEditor(editableView, isAutoRow);
            return editableView;
        }

        /// <summary>
        /// The explicit IColumn members pass the column's properties straight through, except
        /// GroupInterval.
        /// </summary>
        string Core.Internal.IDataGrid.IColumn.FieldName { get { return FieldName; } }
        DataSortMode Core.Internal.IDataGrid.IColumn.SortMode { get { return SortMode; } }
        int Core.Internal.IDataGrid.IColumn.SortIndex { get { return SortIndex; } }
        DataSortOrder Core.Internal.IDataGrid.IColumn.SortOrder { get { return SortOrder; } }
        bool Core.Internal.IDataGrid.IColumn.IsGrouped { get { return IsGrouped; } }
        bool Core.Internal.IDataGrid.IColumn.IsUnbound { get { return IsUnbound; } }
        UnboundDataType Core.Internal.IDataGrid.IColumn.UnboundType { get { return UnboundType; } }
        string Core.Internal.IDataGrid.IColumn.UnboundExpression { get { return UnboundExpression; } }
        DataFilterMode Core.Internal.IDataGrid.IColumn.FilterMode { get { return FilterMode; } }
        /// <summary>
        /// Returns the resolved interval from CalculateActualColumnGroupInterval, so the data layer
        /// never receives DataGroupInterval.Default.
        /// </summary>
        DataGroupInterval Core.Internal.IDataGrid.IColumn.GroupInterval { get { return CalculateActualColumnGroupInterval(); } }
        /// <summary>
        /// False when the column has no Parent; otherwise it follows the parent's IsLoaded.
        /// </summary>
        bool IAppearanceOwner.IsLoaded { get { return Parent?.IsLoaded ?? false; } }
        /// <summary>
        /// No-op in this class: appearance and theme changes trigger no work at column level, and
        /// isThemeChanged is ignored.
        /// </summary>
        void IAppearanceOwner.OnAppearanceChanged(bool isThemeChanged) {
        }
    }
}
