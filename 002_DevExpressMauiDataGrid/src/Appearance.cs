/*
 * Defines bindable style objects for data-grid items, plus a read-only view of the values the grid
 * reports for its own frame, its group rows and its total summary. Each style class registers
 * BindableProperty fields through a BindableRegistrar built for that class. Each field uses
 * RaiseChanged, specialised to the owner and value types, as its change callback, and each gets a
 * CLR wrapper over GetValue/SetValue. The classes form a chain: the item base holds colors and
 * font settings, the cell base adds padding and lines, and leaf classes add checkbox, selection,
 * image or swipe-width settings. DataGridViewActualAppearance reads values back through its base
 * class's GetValue, passing each property with a string key or a factory that returns null.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Linq.Expressions;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Core;
using System.ComponentModel;
using Microsoft.Maui;

namespace DevExpress.Maui.DataGrid {
    using static DataGridItemAppearanceBase;
    using static CellAppearanceBase;
    using static CellAppearance;
    using Color = Microsoft.Maui.Graphics.Color;

    /// <summary>
    /// Holds the settings shared by every grid item style: background, border, font and text
    /// decoration. Swipe items and all cell-like styles inherit them.
    /// </summary>
    public abstract class DataGridItemAppearanceBase : AppearanceBase {
        /// <summary>
        /// Each class in this file builds its own registrar for its own type, so property
        /// registration stays tied to the class that declares the property rather than to
        /// subclasses.
        /// </summary>
        private static readonly BindableRegistrar<DataGridItemAppearanceBase> registrar = BindableRegistrar.New<DataGridItemAppearanceBase>();
        /// <summary>
        /// Every property here follows one pattern: the registrar infers the name and type from the
        /// lambda, WhenChanged attaches RaiseChanged with the owner and value types, and AsProperty
        /// produces the BindableProperty. A new property should copy this shape so that its changes
        /// raise the same notification.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = registrar.Create(it => it.BackgroundColor).WhenChanged(RaiseChanged<DataGridItemAppearanceBase, Color>).AsProperty();
        public static readonly BindableProperty BorderColorProperty = registrar.Create(it => it.BorderColor).WhenChanged(RaiseChanged<DataGridItemAppearanceBase, Color>).AsProperty();
        public static readonly BindableProperty TextDecorationsProperty = registrar.Create(it => it.TextDecorations).WhenChanged(RaiseChanged<DataGridItemAppearanceBase, TextDecorations>).AsProperty();
        public static readonly BindableProperty FontSizeProperty = registrar.Create(it => it.FontSize).WhenChanged(RaiseChanged<DataGridItemAppearanceBase, double>).AsProperty();
        public static readonly BindableProperty FontColorProperty = registrar.Create(it => it.FontColor).WhenChanged(RaiseChanged<DataGridItemAppearanceBase, Color>).AsProperty();
        public static readonly BindableProperty FontFamilyProperty = registrar.Create(it => it.FontFamily).WhenChanged(RaiseChanged<DataGridItemAppearanceBase, string>).AsProperty();
        public static readonly BindableProperty FontAttributesProperty = registrar.Create(it => it.FontAttributes).WhenChanged(RaiseChanged<DataGridItemAppearanceBase, FontAttributes>).AsProperty();

        public Color BackgroundColor {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }
        public Color BorderColor {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        public TextDecorations TextDecorations {
            get { return (TextDecorations)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }
        /// <summary>
        /// MAUI's FontSizeConverter lets XAML give FontSize as a string, such as a number or a
        /// named size, instead of only a numeric literal.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        public Color FontColor {
            get { return (Color)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }
        public string FontFamily {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
        public FontAttributes FontAttributes {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }
    }

    /// <summary>
    /// Adds layout settings for cell-like rows: horizontal line thickness, padding and bottom
    /// border color.
    /// </summary>
    public abstract class CellAppearanceBase : DataGridItemAppearanceBase {
        private static readonly BindableRegistrar<CellAppearanceBase> registrar = BindableRegistrar.New<CellAppearanceBase>();
        public static readonly BindableProperty HorizontalLineThicknessProperty = registrar.Create(it => it.HorizontalLineThickness).WhenChanged(RaiseChanged<CellAppearanceBase, double>).AsProperty();
        /// <summary>
        /// Padding, ImagePadding and CheckBoxPadding are the only properties in this file given an
        /// explicit default, new Thickness(), which is zero on all four sides. The others take
        /// whatever default the registrar provides.
        /// </summary>
        public static readonly BindableProperty PaddingProperty = registrar.Create(it => it.Padding).WithDefaultValue(new Thickness()).WhenChanged(RaiseChanged<CellAppearanceBase, Thickness>).AsProperty();
        public static readonly BindableProperty BottomBorderColorProperty = registrar.Create(it => it.BottomBorderColor).WhenChanged(RaiseChanged<CellAppearanceBase, Color>).AsProperty();

        /// <summary>
        /// These are the same GetValue/SetValue wrappers, written on one line. The casts unbox, so
        /// the stored value must be exactly a double, Thickness or Color.
        /// </summary>
        public double HorizontalLineThickness { get { return (double)GetValue(HorizontalLineThicknessProperty); } set { SetValue(HorizontalLineThicknessProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public Color BottomBorderColor { get { return (Color)GetValue(BottomBorderColorProperty); } set { SetValue(BottomBorderColorProperty, value); } }
    }
    /// <summary>
    /// These three classes add no members. Each inherits the full cell property set unchanged, and
    /// as separate types they can be told apart for group rows, total summaries and column headers.
    /// </summary>
    public class GroupRowAppearance : CellAppearanceBase { }
    public class TotalSummaryAppearance : CellAppearanceBase { }
    public class ColumnHeaderAppearance : CellAppearanceBase { }


    /// <summary>
    /// The data cell style extends the cell base with checkbox colors for the unchecked and checked
    /// states, colors for selected cells, and padding around images and checkboxes.
    /// </summary>
    public class CellAppearance : CellAppearanceBase {
        /// <summary>
        /// This is the per-class registrar for CellAppearance. It plays the same role as the
        /// registrar fields in the other classes, under a different field name.
        /// </summary>
        private static readonly BindableRegistrar<CellAppearance> CellAppearancRegistrar = BindableRegistrar.New<CellAppearance>();
        public static readonly BindableProperty CheckBoxColorProperty = CellAppearancRegistrar.Create(it => it.CheckBoxColor).WhenChanged(RaiseChanged<CellAppearance, Color>).AsProperty();
        public static readonly BindableProperty CheckedCheckBoxColorProperty = CellAppearancRegistrar.Create(it => it.CheckedCheckBoxColor).WhenChanged(RaiseChanged<CellAppearance, Color>).AsProperty();
        public static readonly BindableProperty SelectionColorProperty = CellAppearancRegistrar.Create(it => it.SelectionColor).WhenChanged(RaiseChanged<CellAppearance, Color>).AsProperty();
        public static readonly BindableProperty SelectionFontColorProperty = CellAppearancRegistrar.Create(it => it.SelectionFontColor).WhenChanged(RaiseChanged<CellAppearance, Color>).AsProperty();
        public static readonly BindableProperty ImagePaddingProperty = CellAppearancRegistrar.Create(it => it.ImagePadding).WithDefaultValue(new Thickness()).WhenChanged(RaiseChanged<CellAppearance, Thickness>).AsProperty();
        public static readonly BindableProperty CheckBoxPaddingProperty = CellAppearancRegistrar.Create(it => it.CheckBoxPadding).WithDefaultValue(new Thickness()).WhenChanged(RaiseChanged<CellAppearance, Thickness>).AsProperty();

        public Color CheckBoxColor { get { return (Color)GetValue(CheckBoxColorProperty); } set { SetValue(CheckBoxColorProperty, value); } }
        public Color CheckedCheckBoxColor { get { return (Color)GetValue(CheckedCheckBoxColorProperty); } set { SetValue(CheckedCheckBoxColorProperty, value); } }
        public Color SelectionColor { get { return (Color)GetValue(SelectionColorProperty); } set { SetValue(SelectionColorProperty, value); } }
        public Color SelectionFontColor { get { return (Color)GetValue(SelectionFontColorProperty); } set { SetValue(SelectionFontColorProperty, value); } }
        public Thickness ImagePadding { get { return (Thickness)GetValue(ImagePaddingProperty); } set { SetValue(ImagePaddingProperty, value); } }
        public Thickness CheckBoxPadding { get { return (Thickness)GetValue(CheckBoxPaddingProperty); } set { SetValue(CheckBoxPaddingProperty, value); } }
    }
    /// <summary>
    /// Derives from the item base rather than the cell base, so a swipe item has no padding or line
    /// settings. Width is its only addition.
    /// </summary>
    public class SwipeItemAppearance : DataGridItemAppearanceBase {
        private static readonly BindableRegistrar<SwipeItemAppearance> registrar = BindableRegistrar.New<SwipeItemAppearance>();
        public static readonly BindableProperty WidthProperty = registrar.Create(it => it.Width).WhenChanged(RaiseChanged<SwipeItemAppearance, double>).AsProperty();

        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
    }
    /// <summary>
    /// Exposes read-only resolved values for a DataGridView. Each getter calls the base class's
    /// GetValue on every read and keeps no cached result, so it reflects the current state of the
    /// grid and its sub-appearance objects.
    /// </summary>
    public class DataGridViewActualAppearance : DataGridViewActualAppearanceBase {
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create an instance,
        /// always for a given owner.
        /// </summary>
        internal DataGridViewActualAppearance(IAppearanceOwner owner) : base(owner) {
        }
        /// <summary>
        /// Narrows the base class's Element to DataGridView with a hard cast. If the owner's
        /// element is of any other type, every getter that reads Element throws
        /// InvalidCastException.
        /// </summary>
        protected override DataGridView Element { get { return (DataGridView)base.Element; } }
        /// <summary>
        /// The grid-level getters use the two-argument GetValue: a property on the grid itself plus
        /// a string key. BackgroundColor is the only one that uses the inherited VisualElement
        /// property rather than a DataGridView field.
        /// </summary>
        public Color BackgroundColor { get { return (Color)GetValue(VisualElement.BackgroundColorProperty, "GridBackgroundColor"); } }
        public Color BorderColor { get { return (Color)GetValue(DataGridView.BorderColorProperty, "GridBorderColor"); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(DataGridView.BorderThicknessProperty, "GridBorderThickness"); } }
        public double FixedColumnSeparatorThickness { get { return (double)GetValue(DataGridView.FixedColumnSeparatorThicknessProperty, "GridFixedColumnSeparatorWidth"); } }
        public double VerticalLineThickness { get { return (double)GetValue(DataGridView.VerticalLineThicknessProperty, "GridVerticalLineThickness"); } }
        /// <summary>
        /// IndicatorColor is the only grid-level getter whose key does not share its property's
        /// naming pattern.
        /// </summary>
        public Color IndicatorColor { get { return (Color)GetValue(DataGridView.IndicatorColorProperty, "PrimaryAccent"); } }
        public Color RowDragPreviewShadowColor { get { return (Color)GetValue(DataGridView.RowDragPreviewShadowColorProperty, "GridRowDragPreviewShadowColor"); } }
        public Color FilterIconColor { get { return (Color)GetValue(DataGridView.FilterIconColorProperty, "FilterIconColor"); } }

        /// <summary>
        /// The group-row getters use the three-argument GetValue: the current
        /// Element.GroupRowAppearance object, a property declared on DataGridItemAppearanceBase or
        /// CellAppearanceBase, and a key. GroupRowAppearance is read again on each call, so
        /// replacing it on the grid takes effect at the next read.
        /// </summary>
        public Color GroupRowBackgroundColor { get { return (Color)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.BackgroundColorProperty, "NeutralBackground"); } }
        public Color GroupRowBorderColor { get { return (Color)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.BorderColorProperty, "GridGroupRowBorderColor"); } }
        public Color GroupRowBottomBorderColor { get { return (Color)GetValue(Element.GroupRowAppearance, CellAppearanceBase.BottomBorderColorProperty, "GridGroupRowBottomBorderColor"); } }
        /// <summary>
        /// Font family passes a lambda that returns null as the third argument instead of a key
        /// string. It is the only group-row getter that does so.
        /// </summary>
        public string GroupRowFontFamily { get { return (string)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null); } }
        /// <summary>
        /// The value-type casts here and in the getters below unbox. A null result, or a boxed
        /// value of another type such as an int, throws instead of converting.
        /// </summary>
        public double GroupRowFontSize { get { return (double)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.FontSizeProperty, "GridGroupRowFontSize"); } }
        public double GroupRowHorizontalLineThickness { get { return (double)GetValue(Element.GroupRowAppearance, CellAppearanceBase.HorizontalLineThicknessProperty, "GridGroupRowHorizontalLineThickness"); } }
        public Thickness GroupRowPadding { get { return (Thickness)GetValue(Element.GroupRowAppearance, CellAppearanceBase.PaddingProperty, "GridGroupRowPadding"); } }
        public FontAttributes GroupRowFontAttributes { get { return (FontAttributes)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.FontAttributesProperty, "GridGroupRowFontAttributes"); } }
        public Color GroupRowFontColor { get { return (Color)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.FontColorProperty, "Default_Foreground"); } }
        public TextDecorations GroupRowTextDecorations { get { return (TextDecorations)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.TextDecorationsProperty, "GridGroupRowTextDecorations"); } }

        /// <summary>
        /// The total-summary getters mirror the group-row set property by property, reading from
        /// Element.TotalSummaryAppearance instead. The background and font color getters pass the
        /// same keys as their group-row counterparts, "NeutralBackground" and "Default_Foreground".
        /// </summary>
        public Color TotalSummaryBackgroundColor { get { return (Color)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.BackgroundColorProperty, "NeutralBackground"); } }
        public Color TotalSummaryBorderColor { get { return (Color)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.BorderColorProperty, "GridTotalSummaryBorderColor"); } }
        public Color TotalSummaryBottomBorderColor { get { return (Color)GetValue(Element.TotalSummaryAppearance, CellAppearanceBase.BottomBorderColorProperty, "GridTotalSummaryBottomBorderColor"); } }
        /// <summary>
        /// As with GroupRowFontFamily, a lambda returning null takes the place of a key string.
        /// </summary>
        public string TotalSummaryFontFamily { get { return (string)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null); } }
        public double TotalSummaryFontSize { get { return (double)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.FontSizeProperty, "GridTotalSummaryFontSize"); } }
        public double TotalSummaryHorizontalLineThickness { get { return (double)GetValue(Element.TotalSummaryAppearance, CellAppearanceBase.HorizontalLineThicknessProperty, "GridTotalSummaryHorizontalLineThickness"); } }
        public Thickness TotalSummaryPadding { get { return (Thickness)GetValue(Element.TotalSummaryAppearance, CellAppearanceBase.PaddingProperty, "GridTotalSummaryPadding"); } }
        public FontAttributes TotalSummaryFontAttributes { get { return (FontAttributes)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.FontAttributesProperty, "GridTotalSummaryFontAttributes"); } }
        public TextDecorations TotalSummaryTextDecorations { get { return (TextDecorations)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.TextDecorationsProperty, "GridTotalSummaryTextDecorations"); } }
        public Color TotalSummaryFontColor { get { return (Color)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.FontColorProperty, "Default_Foreground"); } }
    }
}
