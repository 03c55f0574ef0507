/*
 * Works out the effective look of grid columns and swipe items. Each getter hands the base class's
 * GetValue a set of sources: optionally the element's own bindable property, the matching property
 * on the parent grid's shared appearance object, and a resource key string or a delegate as the
 * last resort. The result is cast to the property's type. Header and cell values for a column draw
 * on two separate shared appearance objects of the same parent. Swipe items draw on a third.
 */
using System.Runtime.CompilerServices;
using DevExpress.Maui.Core;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;



namespace DevExpress.Maui.DataGrid {
	/// <summary>
	/// Computed appearance for one GridColumn. It reads the column's own properties and the parent
	/// grid's ColumnHeaderAppearance and CellAppearance, and stores no state of its own.
	/// </summary>
	public class GridColumnActualAppearance : Internal.DataGridViewActualAppearanceBase {
		internal GridColumnActualAppearance(GridColumn owner) : base(owner) {
		}
		/// <summary>
		/// Narrows the base element to GridColumn. The cast fails if the owner given to the base
		/// constructor is not a GridColumn.
		/// </summary>
		protected override GridColumn Element => (GridColumn)base.Element;
		/// <summary>
		/// This is null when the column has no element or is not attached to a parent. GetValue
		/// then receives a null appearance source.
		/// </summary>
		ColumnHeaderAppearance HeaderAppearance => Element?.Parent?.ColumnHeaderAppearance;
		CellAppearance CellAppearance => Element?.Parent?.CellAppearance;
		#region header
		public Color HeaderBackgroundColor => (Color)GetValue(Element, GridColumn.HeaderBackgroundColorProperty, HeaderAppearance, DataGridItemAppearanceBase.BackgroundColorProperty, "GridHeaderBackgroundColor");
		public Color HeaderBorderColor => (Color)GetValue(Element, GridColumn.HeaderBorderColorProperty, HeaderAppearance, DataGridItemAppearanceBase.BorderColorProperty, "GridHeaderBorderColor");
		public Color HeaderBottomBorderColor => (Color)GetValue(Element, GridColumn.HeaderBottomBorderColorProperty, HeaderAppearance, CellAppearanceBase.BottomBorderColorProperty, "GridHeaderBottomBorderColor");
		/// <summary>
		/// There is no resource key here. The final fallback is a delegate that returns null, so a
		/// null font family can come out.
		/// </summary>
		public string HeaderFontFamily => (string)GetValue(Element, GridColumn.HeaderFontFamilyProperty, HeaderAppearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null);
		public double HeaderFontSize => (double)GetValue(Element, GridColumn.HeaderFontSizeProperty, HeaderAppearance, DataGridItemAppearanceBase.FontSizeProperty, "GridHeaderFontSize");
		public FontAttributes HeaderFontAttributes => (FontAttributes)GetValue(Element, GridColumn.HeaderFontAttributesProperty, HeaderAppearance, DataGridItemAppearanceBase.FontAttributesProperty, "GridHeaderFontAttributes");
		public Thickness HeaderPadding => (Thickness)GetValue(Element, GridColumn.HeaderPaddingProperty, HeaderAppearance, CellAppearanceBase.PaddingProperty, "GridHeaderPadding");
		public Color HeaderFontColor => (Color)GetValue(Element, GridColumn.HeaderFontColorProperty, HeaderAppearance, DataGridItemAppearanceBase.FontColorProperty, "Default_Foreground");
		public TextDecorations HeaderTextDecorations => (TextDecorations)GetValue(Element, GridColumn.HeaderTextDecorationsProperty, HeaderAppearance, DataGridItemAppearanceBase.TextDecorationsProperty, "GridColumnHeaderTextDecorations");
		/// <summary>
		/// No column-level property exists for this value. It comes only from the header appearance
		/// or the resource key, so every column under one parent shares it.
		/// </summary>
		public double HeaderHorizontalLineThickness => (double)GetValue(HeaderAppearance, CellAppearanceBase.HorizontalLineThicknessProperty, "GridHeaderHorizontalLineThickness");
		#endregion
		#region cell
		public Color BackgroundColor => (Color)GetValue(Element, GridColumn.BackgroundColorProperty, CellAppearance, DataGridItemAppearanceBase.BackgroundColorProperty, "GridCellBackgroundColor");
		/// <summary>
		/// This and the getters down to TextDecorations skip the column level and read only the
		/// shared CellAppearance. A single column cannot set them on its own.
		/// </summary>
		public Color BorderColor => (Color)GetValue(CellAppearance, DataGridItemAppearanceBase.BorderColorProperty, "GridCellBorderColor");
		public Color BottomBorderColor => (Color)GetValue(CellAppearance, CellAppearanceBase.BottomBorderColorProperty, "GridCellBottomBorderColor");
		public Color CheckBoxColor => (Color)GetValue(CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.CheckBoxColorProperty, "EditorStroke");
		public Color CheckedCheckBoxColor => (Color)GetValue(CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.CheckedCheckBoxColorProperty, "PrimaryAccent");
		public Color SelectionColor => (Color)GetValue(CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.SelectionColorProperty, "Item_Selection_Background");
		public Color SelectionFontColor => (Color)GetValue(CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.SelectionFontColorProperty, "Default_Foreground");
		public double HorizontalLineThickness => (double)GetValue(CellAppearance, CellAppearanceBase.HorizontalLineThicknessProperty, "GridCellHorizontalLineThickness");
		public double FontSize => (double)GetValue(CellAppearance, DataGridItemAppearanceBase.FontSizeProperty, "GridCellFontSize");
		public Color FontColor => (Color)GetValue(CellAppearance, DataGridItemAppearanceBase.FontColorProperty, "Default_Foreground");
		public string FontFamily => (string)GetValue(CellAppearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null);
		public FontAttributes FontAttributes => (FontAttributes)GetValue(CellAppearance, DataGridItemAppearanceBase.FontAttributesProperty, "GridCellFontAttributes");
		public TextDecorations TextDecorations => (TextDecorations)GetValue(CellAppearance, DataGridItemAppearanceBase.TextDecorationsProperty, "GridCellTextDecorations");
		/// <summary>
		/// These three paddings all pass the same column-level PaddingProperty and differ only in
		/// the shared property and the key they fall back to. A column's Padding therefore feeds
		/// image and checkbox padding too.
		/// </summary>
		public Thickness Padding => (Thickness)GetValue(Element, GridColumn.PaddingProperty, CellAppearance, CellAppearanceBase.PaddingProperty, "GridCellPadding");
		public Thickness ImagePadding => (Thickness)GetValue(Element, GridColumn.PaddingProperty, CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.ImagePaddingProperty, "GridCellImagePadding");
		public Thickness CheckBoxPadding => (Thickness)GetValue(Element, GridColumn.PaddingProperty, CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.CheckBoxPaddingProperty, "GridCellCheckBoxPadding");
		#endregion
	}
	/// <summary>
	/// Computed appearance for one SwipeItem. The item's own property is paired with the parent
	/// grid's SwipeItemAppearance for every value.
	/// </summary>
	public class SwipeItemActualAppearance : Internal.DataGridViewActualAppearanceBase {
		internal SwipeItemActualAppearance(SwipeItem owner) : base(owner) {
		}
		protected override SwipeItem Element => (SwipeItem)base.Element;
		/// <summary>
		/// This is null when the item or its parent is missing, just like the column's appearance
		/// sources.
		/// </summary>
		SwipeItemAppearance Appearance => Element?.Parent?.SwipeItemAppearance;
		public Color BackgroundColor => (Color)GetValue(Element, SwipeItem.BackgroundColorProperty, Appearance, DataGridItemAppearanceBase.BackgroundColorProperty, "PrimaryAccent");
		public string FontFamily => (string)GetValue(Element, SwipeItem.FontFamilyProperty, Appearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null);
		public double FontSize => (double)GetValue(Element, SwipeItem.FontSizeProperty, Appearance, DataGridItemAppearanceBase.FontSizeProperty, "SwipeButtonFontSize");
		public FontAttributes FontAttributes => (FontAttributes)GetValue(Element, SwipeItem.FontAttributesProperty, Appearance, DataGridItemAppearanceBase.FontAttributesProperty, "SwipeButtonFontAttributes");
		public Color FontColor => (Color)GetValue(Element, SwipeItem.FontColorProperty, Appearance, DataGridItemAppearanceBase.FontColorProperty, "Foreground_On_Accent");
		public TextDecorations TextDecorations => (TextDecorations)GetValue(Element, SwipeItem.TextDecorationsProperty, Appearance, DataGridItemAppearanceBase.TextDecorationsProperty, "SwipeButtonTextDecorations");
		/// <summary>
		/// Width uses SwipeItemAppearance.WidthProperty rather than a base appearance property,
		/// since only swipe items carry a width.
		/// </summary>
		public double Width => (double)GetValue(Element, SwipeItem.WidthProperty, Appearance, SwipeItemAppearance.WidthProperty, "SwipeButtonWidth");
	}
}
