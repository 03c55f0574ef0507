/*
 * Base for grid columns that edit text in an EditBase editor. It declares font, decoration,
 * line-break, clear-icon and placeholder bindable properties, and strips the editor down to fit
 * inside a cell. The six font and text-layout properties call RaiseAfterPropertyChanged with their
 * own name when they change, while ClearIconVisibility and PlaceholderText register no callback.
 * Three helpers resolve font size, family and attributes to the column's own value when it is set,
 * and to ActualAppearance otherwise.
 */
using System.Linq.Expressions;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Editors.Internal;
using MauiControls = Microsoft.Maui.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public abstract class TextColumnBase : GridColumn {
        public static readonly MauiControls.BindableProperty FontColorProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, Color>(o => o.FontColor, DXColor.Default, MauiControls.BindingMode.OneWay, null, (x, o, n) => ((TextColumnBase)x).RaiseAfterPropertyChanged(nameof(FontColor)), null);
        /// <summary>
        /// The default 0.0 is not used as a real size: GetActualFontSize falls back to the
        /// appearance size unless FontSize was set.
        /// </summary>
        public static readonly MauiControls.BindableProperty FontSizeProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, double>(o => o.FontSize, 0.0, MauiControls.BindingMode.OneWay, null, (x, o, n) => ((TextColumnBase)x).RaiseAfterPropertyChanged(nameof(FontSize)), null, null, null);
        public static readonly MauiControls.BindableProperty FontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, string>(o => o.FontFamily, string.Empty, MauiControls.BindingMode.OneWay, null, (x, o, n) => ((TextColumnBase)x).RaiseAfterPropertyChanged(nameof(FontFamily)), null, null, null);
        public static readonly MauiControls.BindableProperty FontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, MauiControls.FontAttributes>(o => o.FontAttributes, MauiControls.FontAttributes.None, MauiControls.BindingMode.OneWay, null, (x, o, n) => ((TextColumnBase)x).RaiseAfterPropertyChanged(nameof(FontAttributes)), null, null, null);
        public static readonly MauiControls.BindableProperty TextDecorationsProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, TextDecorations>(o => o.TextDecorations, TextDecorations.None, MauiControls.BindingMode.OneWay, null, (x, o, n) => ((TextColumnBase)x).RaiseAfterPropertyChanged(nameof(TextDecorations)), null, null, null);
        public static readonly MauiControls.BindableProperty LineBreakModeProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, LineBreakMode>(o => o.LineBreakMode, LineBreakMode.WordWrap, MauiControls.BindingMode.OneWay, null, (x, o, n) => ((TextColumnBase)x).RaiseAfterPropertyChanged(nameof(LineBreakMode)), null, null, null);
        /// <summary>
        /// No change callback is registered; SetupEditor copies this value into the editor.
        /// </summary>
        public static readonly MauiControls.BindableProperty ClearIconVisibilityProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, IconVisibility>(t => t.ClearIconVisibility, IconVisibility.Auto);
        public static readonly MauiControls.BindableProperty PlaceholderTextProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, string>(t => t.PlaceholderText, string.Empty);

        public Color FontColor {
            get { return (Color)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }

        /// <summary>
        /// FontSizeConverter lets XAML give the size as a named size as well as a number.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(MauiControls.FontSizeConverter))]
        public double FontSize {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public MauiControls.FontAttributes FontAttributes {
            get { return (MauiControls.FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public TextDecorations TextDecorations {
            get { return (TextDecorations)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }

        public LineBreakMode LineBreakMode {
            get { return (LineBreakMode)GetValue(LineBreakModeProperty); }
            set { SetValue(LineBreakModeProperty, value); }
        }

        public IconVisibility ClearIconVisibility {
            get { return (IconVisibility)GetValue(ClearIconVisibilityProperty); }
            set { SetValue(ClearIconVisibilityProperty, value); }
        }

        public string PlaceholderText {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        /// <summary>
        /// Casts to EditBase, so any other view throws InvalidCastException. Minimum height,
        /// borders, corner radius and the start, end and error icons are zeroed or hidden so the
        /// editor fills the cell without a frame of its own. Padding comes from ActualAppearance.
        /// </summary>
        protected override void SetupEditor(MauiControls.VisualElement editableView, bool isAutoRow) {
            var editor = (EditBase)editableView;
            editor.BoxMinHeight = 0;
            editor.BoxPadding = ActualAppearance.Padding;
            editor.BorderThickness = 0;
            editor.FocusedBorderThickness = 0;
            editor.CornerRadius = 0;
            editor.IsStartIconVisible = false;
            editor.IsEndIconVisible = false;
            editor.IsErrorIconVisible = false;
            editor.TextHorizontalAlignment = HorizontalContentAlignment;
            editor.TextVerticalAlignment = VerticalContentAlignment;
            editor.VerticalOptions = MauiControls.LayoutOptions.Fill;
            editor.IconVerticalAlignment = MauiControls.LayoutAlignment.Center;
            // Colour, size and family here come directly from ActualAppearance, not from the
            // column's FontColor, FontSize or FontFamily.
            editor.TextColor = ActualAppearance.FontColor;
            editor.TextFontSize = ActualAppearance.FontSize;
            editor.TextFontFamily = ActualAppearance.FontFamily;
            // When isAutoRow is true the clear icon is hidden whatever ClearIconVisibility says.
            editor.ClearIconVisibility = isAutoRow ? DevExpress.Maui.Core.IconVisibility.Never : ClearIconVisibility;
            editor.PlaceholderText = PlaceholderText;
        }
        /// <summary>
        /// IsSet decides, not the value itself. If FontSize was never assigned, the default 0.0 is
        /// skipped and ActualAppearance.FontSize is returned; after FontSize = 14 the result is 14.
        /// </summary>
        internal double GetActualFontSize() {
            return IsSet(FontSizeProperty) ? FontSize : ActualAppearance.FontSize;
        }
        /// <summary>
        /// Same rule: an unassigned FontFamily yields ActualAppearance.FontFamily rather than the
        /// empty-string default.
        /// </summary>
        internal string GetActualFontFamily() {
            return IsSet(FontFamilyProperty) ? FontFamily : ActualAppearance.FontFamily;
        }
        /// <summary>
        /// Same rule: unassigned FontAttributes yields the appearance attributes rather than None.
        /// </summary>
        internal MauiControls.FontAttributes GetActualFontAttributes() {
            return IsSet(FontAttributesProperty) ? FontAttributes : ActualAppearance.FontAttributes;
        }
    }
}
