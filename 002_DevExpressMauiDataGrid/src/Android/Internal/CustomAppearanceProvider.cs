/*
 * Builds a native cell appearance from the grid's custom cell appearance event, turning the MAUI
 * font, colors and text decorations in the event arguments into an AppearanceBase.
 */
using Android.Graphics;
using Android.Runtime;
using DevExpress.Android.Grid.Controls;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Android.Internal;
using Java.Lang;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class CustomAppearanceProvider : Object, ICustomAppearanceProvider {
		readonly DataGridView grid;
		readonly GridColumn gridColumn;
		public CustomAppearanceProvider(DataGridView grid, GridColumn gridColumn) {
			this.grid = grid;
			this.gridColumn = gridColumn;
		}
		public AppearanceBase GetCustomAppearance(int rowIndex) {
			var customCellAppearanceEventArgs = grid.RaiseCustomCellAppearance(rowIndex, gridColumn);
			// When the grid returns no event arguments for this cell, no appearance object is
			// built and null is returned.
			if(customCellAppearanceEventArgs == null) return null;
			var customAppearance = new AppearanceBase();
			// The font combines family, size and attributes and is converted to a Typeface against
			// the grid. FontSize is also copied on its own into TextSize.
			var font = Microsoft.Maui.Controls.FontExtensions.WithAttributes(Microsoft.Maui.Font.OfSize(customCellAppearanceEventArgs.FontFamily, customCellAppearanceEventArgs.FontSize), customCellAppearanceEventArgs.FontAttributes);
			var typeFace = AndroidCustomViewExtensions.ConvertToTypeface(font, grid);
			customAppearance.Typeface = typeFace;
			customAppearance.TextSize = (float)customCellAppearanceEventArgs.FontSize;
			customAppearance.TextColor = (int)customCellAppearanceEventArgs.FontColor.DXToNative();
			customAppearance.BackgroundColor = (int)customCellAppearanceEventArgs.BackgroundColor.DXToNative();
			// Underline and strikethrough are tested as separate flags, so both can be set at
			// once.
			customAppearance.TextIsUnderlined = customCellAppearanceEventArgs.TextDecorations.HasFlag(Microsoft.Maui.TextDecorations.Underline);
			customAppearance.TextIsStrikethrough = customCellAppearanceEventArgs.TextDecorations.HasFlag(Microsoft.Maui.TextDecorations.Strikethrough);
			return customAppearance;
		}
	}
}
