/*
 * Translates the MAUI-side appearance settings of a DataGridView, its columns and its swipe items
 * into the Android grid's native appearance models and enum types. Each ToNative*Appearance method
 * creates a new native object, builds a typeface from font family, size and attributes, maps
 * colors through DXToNative, and runs thicknesses and paddings through the context's DXToPixels,
 * truncating the result to int. Column-scoped appearances read mostly from the column's
 * ActualAppearance but take line and separator thicknesses from the grid's. The switch methods map
 * enums and send any value they don't list to a fixed fallback. Nothing is cached, so every call
 * returns a freshly built object.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Maui.Core.Android.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Android.Internal {
    static class FormsToNativeConverter {
        /// <summary>
        /// Builds the total summary appearance only from grid-level ActualAppearance properties.
        /// Lengths go through DXToPixels and the int cast drops any fraction, so 2.75 becomes 2;
        /// TextSize, by contrast, takes the font size as given, with no conversion.
        /// </summary>
        public static CellAppearanceBase ToNativeTotalSummaryAppearance(Context context, DataGridView gridView) {
            CellAppearanceBase cellAppearance = new CellAppearanceBase();
            DataGridViewActualAppearance appearance = gridView.ActualAppearance;
            // The MAUI Font is assembled first so that family, size and attributes reach
            // ConvertToTypeface together as one value.
            Microsoft.Maui.Font font = Microsoft.Maui.Font.OfSize(appearance.TotalSummaryFontFamily, appearance.TotalSummaryFontSize).WithAttributes(appearance.TotalSummaryFontAttributes);
            global::Android.Graphics.Typeface typeface = font.ConvertToTypeface(gridView);
            cellAppearance.Typeface = typeface;
            cellAppearance.TextSize = (float)appearance.TotalSummaryFontSize;
            cellAppearance.TextColor = appearance.TotalSummaryFontColor.DXToNative();
            cellAppearance.BackgroundColor = appearance.TotalSummaryBackgroundColor.DXToNative();
            cellAppearance.BorderColor = appearance.TotalSummaryBorderColor.DXToNative();
            cellAppearance.BottomBorderColor = appearance.TotalSummaryBottomBorderColor.DXToNative();
            cellAppearance.HorizontalLineThickness = (int)context.DXToPixels(appearance.TotalSummaryHorizontalLineThickness);
            // Padding is routed through ToThickness, which hands back the same Thickness, and
            // ToRect then converts each side on its own.
            cellAppearance.Padding = ToRect(context, ToThickness(appearance.TotalSummaryPadding));
            // TextDecorations is a flags enum, so the two checks are independent: Underline |
            // Strikethrough sets both booleans, None sets neither.
            cellAppearance.TextIsStrikethrough = appearance.TotalSummaryTextDecorations.HasFlag(TextDecorations.Strikethrough);
            cellAppearance.TextIsUnderlined = appearance.TotalSummaryTextDecorations.HasFlag(TextDecorations.Underline);
            cellAppearance.SetFixedColumnSeparatorWidth((int)context.DXToPixels(appearance.FixedColumnSeparatorThickness));
            cellAppearance.SetVerticalLineThickness((int)context.DXToPixels(appearance.VerticalLineThickness));
            return cellAppearance;
        }
        /// <summary>
        /// Header text, colors, borders and padding come from the column's ActualAppearance, so
        /// each column can style its header differently; the fixed-column separator and vertical
        /// line thickness are still read from the grid's appearance and are the same for every
        /// column passed in.
        /// </summary>
        public static CellAppearanceBase ToNativeColumnHeaderAppearance(Context context, DataGridView gridView, GridColumn gridColumn) {
            CellAppearanceBase cellAppearance = new CellAppearanceBase();
            DataGridViewActualAppearance appearance = gridView.ActualAppearance;
            GridColumnActualAppearance actualAppearance = gridColumn.ActualAppearance;
            Microsoft.Maui.Font font = Microsoft.Maui.Font.OfSize(actualAppearance.HeaderFontFamily, actualAppearance.HeaderFontSize).WithAttributes(actualAppearance.HeaderFontAttributes);
            global::Android.Graphics.Typeface typeface = font.ConvertToTypeface(gridView);
            cellAppearance.Typeface = typeface;
            cellAppearance.TextSize = (float)actualAppearance.HeaderFontSize;
            cellAppearance.TextColor = actualAppearance.HeaderFontColor.DXToNative();
            cellAppearance.BackgroundColor = actualAppearance.HeaderBackgroundColor.DXToNative();
            cellAppearance.BorderColor = actualAppearance.HeaderBorderColor.DXToNative();
            cellAppearance.BottomBorderColor = actualAppearance.HeaderBottomBorderColor.DXToNative();
            cellAppearance.HorizontalLineThickness = (int)context.DXToPixels(actualAppearance.HeaderHorizontalLineThickness);
            cellAppearance.Padding = ToRect(context, ToThickness(actualAppearance.HeaderPadding));
            cellAppearance.TextIsStrikethrough = actualAppearance.HeaderTextDecorations.HasFlag(TextDecorations.Strikethrough);
            cellAppearance.TextIsUnderlined = actualAppearance.HeaderTextDecorations.HasFlag(TextDecorations.Underline);
            cellAppearance.SetFixedColumnSeparatorWidth((int)context.DXToPixels(appearance.FixedColumnSeparatorThickness));
            cellAppearance.SetVerticalLineThickness((int)context.DXToPixels(appearance.VerticalLineThickness));
            return cellAppearance;
        }
        /// <summary>
        /// Group rows get the lighter AppearanceBase, so unlike the cell variants no fixed-column
        /// separator or vertical line thickness is set; every value comes from the grid-level
        /// GroupRow properties.
        /// </summary>
        public static AppearanceBase ToNativeGroupRowAppearance(Context context, DataGridView gridView) {
            AppearanceBase groupRowAppearance = new AppearanceBase();
            DataGridViewActualAppearance appearance = gridView.ActualAppearance;
            Microsoft.Maui.Font font = Microsoft.Maui.Font.OfSize(appearance.GroupRowFontFamily, appearance.GroupRowFontSize).WithAttributes(appearance.GroupRowFontAttributes);
            global::Android.Graphics.Typeface typeface = font.ConvertToTypeface(gridView);
            groupRowAppearance.Typeface = typeface;
            groupRowAppearance.TextSize = (float)appearance.GroupRowFontSize;
            groupRowAppearance.TextColor = appearance.GroupRowFontColor.DXToNative();
            groupRowAppearance.BackgroundColor = appearance.GroupRowBackgroundColor.DXToNative();
            groupRowAppearance.BorderColor = appearance.GroupRowBorderColor.DXToNative();
            groupRowAppearance.BottomBorderColor = appearance.GroupRowBottomBorderColor.DXToNative();
            groupRowAppearance.HorizontalLineThickness = (int)context.DXToPixels(appearance.GroupRowHorizontalLineThickness);
            groupRowAppearance.Padding = ToRect(context, ToThickness(appearance.GroupRowPadding));
            groupRowAppearance.TextIsStrikethrough = appearance.GroupRowTextDecorations.HasFlag(TextDecorations.Strikethrough);
            groupRowAppearance.TextIsUnderlined = appearance.GroupRowTextDecorations.HasFlag(TextDecorations.Underline);
            return groupRowAppearance;
        }
        /// <summary>
        /// Builds a data cell's appearance in layers: generic values from the column's
        /// ActualAppearance first, then overrides for a TextColumnBase, then affix and mask
        /// settings for a TextColumn. The order matters because the TextColumnBase block replaces
        /// the TextSize and Typeface assigned above; moving it earlier would let the generic values
        /// win.
        /// </summary>
        public static CellAppearance ToNativeCellAppearance(Context context, DataGridView gridView, GridColumn gridColumn) {
            CellAppearance cellAppearance = new CellAppearance();
            GridColumnActualAppearance actualAppearance = gridColumn.ActualAppearance;
            Microsoft.Maui.Font font = Microsoft.Maui.Font.OfSize(actualAppearance.FontFamily, actualAppearance.FontSize).WithAttributes(actualAppearance.FontAttributes);
            global::Android.Graphics.Typeface typeface = font.ConvertToTypeface(gridView);
            cellAppearance.Typeface = typeface;
            cellAppearance.TextSize = (float)actualAppearance.FontSize;
            cellAppearance.TextColor = actualAppearance.FontColor.DXToNative();
            // A column-level BackgroundColor takes priority; only when IsDefault() returns true
            // for it does the cell fall back to the actual appearance's background.
            cellAppearance.BackgroundColor = gridColumn.BackgroundColor.IsDefault() ? actualAppearance.BackgroundColor.DXToNative() : gridColumn.BackgroundColor.DXToNative();
            cellAppearance.BorderColor = actualAppearance.BorderColor.DXToNative();
            cellAppearance.BottomBorderColor = actualAppearance.BottomBorderColor.DXToNative();
            cellAppearance.HorizontalLineThickness = (int)context.DXToPixels(actualAppearance.HorizontalLineThickness);
            cellAppearance.SelectionColor = actualAppearance.SelectionColor.DXToNative();
            cellAppearance.CheckBoxColor = actualAppearance.CheckBoxColor.DXToNative();
            cellAppearance.CheckedCheckBoxColor = actualAppearance.CheckedCheckBoxColor.DXToNative();
            cellAppearance.SelectionTextColor = actualAppearance.SelectionFontColor.DXToNative();
            // Unlike the header and summary paths, these three paddings go straight into ToRect
            // without passing through ToThickness.
            cellAppearance.Padding = ToRect(context, actualAppearance.Padding);
            cellAppearance.SwitchPadding = ToRect(context, actualAppearance.CheckBoxPadding);
            cellAppearance.ImagePadding = ToRect(context, actualAppearance.ImagePadding);
            cellAppearance.TextIsStrikethrough = actualAppearance.TextDecorations.HasFlag(TextDecorations.Strikethrough);
            cellAppearance.TextIsUnderlined = actualAppearance.TextDecorations.HasFlag(TextDecorations.Underline);
            // For text-based columns the font size, family and attributes are recomputed through
            // the column's GetActual methods and overwrite what was set above; if
            // ActualAppearance.FontSize is 14 but GetActualFontSize returns 16, the cell ends with
            // TextSize 16.
            if(gridColumn is TextColumnBase textColumn) {
                double fontSize = textColumn.GetActualFontSize();
                string fontFamily = textColumn.GetActualFontFamily();
                Microsoft.Maui.Controls.FontAttributes fontAttributes = textColumn.GetActualFontAttributes();
                Microsoft.Maui.Font affixFont = Microsoft.Maui.Font.OfSize(fontFamily, fontSize).WithAttributes(fontAttributes);
                cellAppearance.TextSize = (float)fontSize;
                cellAppearance.Typeface = affixFont.ConvertToTypeface(gridView);
                // The affix decoration flags follow the column's own TextDecorations, not the
                // ActualAppearance decorations used for the main text.
                cellAppearance.AffixIsStrikethrough = textColumn.TextDecorations.HasFlag(TextDecorations.Strikethrough);
                cellAppearance.AffixIsUnderlined = textColumn.TextDecorations.HasFlag(TextDecorations.Underline);
            }
            // A TextColumn additionally receives its own affix font, color, indent and text size
            // plus the prefix, suffix and mask values; for columns failing this check these
            // members are left unassigned here.
            if(gridColumn is TextColumn column) {
                double actualAffixFontSize = column.GetActualAffixFontSize();
                string actualAffixFontFamily = column.GetActualAffixFontFamily();
                Microsoft.Maui.Controls.FontAttributes affixFontAttributes = column.GetActualAffixFontAttributes();
                Microsoft.Maui.Controls.FontAttributes fontAttributes = column.GetActualFontAttributes();
                Microsoft.Maui.Graphics.Color affixColor = column.GetActualAffixColor();
                Microsoft.Maui.Font affixFont = Microsoft.Maui.Font.OfSize(actualAffixFontFamily, actualAffixFontSize).WithAttributes(affixFontAttributes);
                cellAppearance.AffixTypeface = affixFont.ConvertToTypeface(gridView);
                cellAppearance.AffixColor = affixColor.DXToNative();
                // AffixIndent is a length and goes through DXToPixels, whereas AffixTextSize is
                // passed unconverted, the same way TextSize is treated.
                cellAppearance.AffixIndent = (int)context.DXToPixels(column.AffixIndent);
                cellAppearance.AffixTextSize = (float)actualAffixFontSize;
                cellAppearance.SuffixText = column.Suffix;
                cellAppearance.PrefixText = column.Prefix;
                cellAppearance.Mask = column.Mask;
                cellAppearance.MaskPlaceholderChar = column.MaskPlaceholderChar;
            }
            // Read after the column-specific blocks, this is the only grid-level value in the cell
            // appearance.
            cellAppearance.SetVerticalLineThickness((int)context.DXToPixels(gridView.ActualAppearance.VerticalLineThickness));
            return cellAppearance;
        }
        /// <summary>
        /// Swipe items carry their own ActualAppearance; Width is the only length here and so the
        /// only value converted with DXToPixels.
        /// </summary>
        public static SwipeAppearance ToNativeSwipeAppearance(Context context, DataGridView gridView, SwipeItem swipeItem) {
            SwipeAppearance swipeAppearance = new SwipeAppearance();
            SwipeItemActualAppearance actualAppearance = swipeItem.ActualAppearance;
            Microsoft.Maui.Font font = Microsoft.Maui.Font.OfSize(actualAppearance.FontFamily, actualAppearance.FontSize).WithAttributes(actualAppearance.FontAttributes);
            global::Android.Graphics.Typeface typeface = font.ConvertToTypeface(gridView);
            swipeAppearance.Typeface = typeface;
            swipeAppearance.TextSize = (float)actualAppearance.FontSize;
            swipeAppearance.TextColor = actualAppearance.FontColor.DXToNative();
            swipeAppearance.BackgroundColor = actualAppearance.BackgroundColor.DXToNative();
            swipeAppearance.TextIsStrikethrough = actualAppearance.TextDecorations.HasFlag(TextDecorations.Strikethrough);
            swipeAppearance.TextIsUnderlined = actualAppearance.TextDecorations.HasFlag(TextDecorations.Underline);
            swipeAppearance.Width = (int)context.DXToPixels(swipeItem.ActualAppearance.Width);
            return swipeAppearance;
        }
        /// <summary>
        /// Only Start and Center are matched explicitly; End and any other TextAlignment value take
        /// the default branch and map to End.
        /// </summary>
        public static DevExpress.Android.Grid.Models.ContentAlignment ToContentAlignment(Microsoft.Maui.TextAlignment contentAlignment) {
            switch(contentAlignment) {
                case Microsoft.Maui.TextAlignment.Start:
                return DevExpress.Android.Grid.Models.ContentAlignment.Start;
                case Microsoft.Maui.TextAlignment.Center:
                return DevExpress.Android.Grid.Models.ContentAlignment.Center;
                default:
                return DevExpress.Android.Grid.Models.ContentAlignment.End;
            }
        }
        /// <summary>
        /// Converts each side independently with DXToPixels and truncates, so the Rect's left, top,
        /// right and bottom fields hold four pixel insets, which is how the appearance methods use
        /// it for padding.
        /// </summary>
        public static global::Android.Graphics.Rect ToRect(Context context, Thickness thickness) {
            return new global::Android.Graphics.Rect((int)context.DXToPixels(thickness.Left),
                (int)context.DXToPixels(thickness.Top),
                (int)context.DXToPixels(thickness.Right),
                (int)context.DXToPixels(thickness.Bottom));
        }
        /// <summary>
        /// Same conversion as elsewhere, with size-then-context argument order; the cast truncates
        /// toward zero, so 3.9 becomes 3.
        /// </summary>
        public static int ToPixels(double formsSize, Context context) {
            return (int)context.DXToPixels(formsSize);
        }
        /// <summary>
        /// Star widths are proportional weights passed as raw numbers (a width of 2* stays 2),
        /// while absolute widths are converted to pixels without truncation; MinWidth and MaxWidth
        /// are always converted and truncated. The final boolean tells the native GridLength which
        /// of the two readings applies to the value.
        /// </summary>
        public static DevExpress.Android.Grid.Models.GridLength ToGridLength(GridColumn gridColumn, Context context) {
            double value = gridColumn.Width.IsStar ? gridColumn.Width.Value : context.DXToPixels(gridColumn.Width.Value);
            return new DevExpress.Android.Grid.Models.GridLength(value,
                (int)context.DXToPixels(gridColumn.MinWidth),
                (int)context.DXToPixels(gridColumn.MaxWidth),
                gridColumn.Width.IsStar);
        }
        /// <summary>
        /// Five modes are mapped one to one; WordWrap and any unlisted value fall through to
        /// WordWrap.
        /// </summary>
        public static DevExpress.Android.Grid.Models.LineBreakMode ToNativeLineBreakMode(Microsoft.Maui.LineBreakMode lineBreakMode) {
            switch(lineBreakMode) {
                case Microsoft.Maui.LineBreakMode.CharacterWrap:
                return DevExpress.Android.Grid.Models.LineBreakMode.CharacterWrap;
                case Microsoft.Maui.LineBreakMode.HeadTruncation:
                return DevExpress.Android.Grid.Models.LineBreakMode.HeadTruncation;
                case Microsoft.Maui.LineBreakMode.MiddleTruncation:
                return DevExpress.Android.Grid.Models.LineBreakMode.MiddleTruncation;
                case Microsoft.Maui.LineBreakMode.NoWrap:
                return DevExpress.Android.Grid.Models.LineBreakMode.NoWrap;
                case Microsoft.Maui.LineBreakMode.TailTruncation:
                return DevExpress.Android.Grid.Models.LineBreakMode.TailTruncation;
                default:
                return DevExpress.Android.Grid.Models.LineBreakMode.WordWrap;
            }
        }
        /// <summary>
        /// Ascending and Descending map directly; every other DataSortOrder value becomes None.
        /// </summary>
        public static DevExpress.Android.Grid.Models.ColumnSortOrder ToColumnSortOrder(DevExpress.Maui.Core.DataSortOrder columnSortOrder) {
            switch(columnSortOrder) {
                case DevExpress.Maui.Core.DataSortOrder.Ascending:
                return DevExpress.Android.Grid.Models.ColumnSortOrder.Ascending;
                case DevExpress.Maui.Core.DataSortOrder.Descending:
                return DevExpress.Android.Grid.Models.ColumnSortOrder.Descending;
                default:
                return DevExpress.Android.Grid.Models.ColumnSortOrder.None;
            }
        }
        /// <summary>
        /// Start and End map directly; any other value becomes None.
        /// </summary>
        public static DevExpress.Android.Grid.Models.FixedStyle ToFixedStyle(FixedStyle fixedStyle) {
            switch(fixedStyle) {
                case FixedStyle.Start:
                return DevExpress.Android.Grid.Models.FixedStyle.Start;
                case FixedStyle.End:
                return DevExpress.Android.Grid.Models.FixedStyle.End;
                default:
                return DevExpress.Android.Grid.Models.FixedStyle.None;
            }
        }
        /// <summary>
        /// A null input yields a null Java Boolean, keeping an unset value distinct from false; a
        /// present value is passed to NativeConverter.ToNative.
        /// </summary>
        public static Java.Lang.Boolean ToBoolean(bool? value) => value == null ? null : NativeConverter.ToNative(value.Value);
        /// <summary>
        /// Returns the Thickness it receives; Thickness is a struct, so the result is a copy and
        /// the caller's value is unaffected.
        /// </summary>
        public static Thickness ToThickness(Thickness onIdiom) {
            Thickness thickness = onIdiom;
            return thickness;
        }
    }
}
