/*
 * A grid column that edits cell values as text, with an optional input mask, a keyboard type, and
 * a prefix and suffix (the "affix") whose font and color can be styled separately. When Mask is
 * non-empty the column creates a single-line TextEdit and gives it the mask. Otherwise it creates
 * a MultilineEdit, which gets only the keyboard setting. The editor hooks (create, set up,
 * subscribe, read and write the value, open) are overrides of TextColumnBase. Each of them casts
 * the editor to TextEditBase and works through its Text property.
 */
using System;
using System.ComponentModel;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public class TextColumn : TextColumnBase {
        /// <summary>
        /// The mask, placeholder and keyboard defaults are read from the editor's own bindable
        /// properties, so a column that leaves them unset passes the editor its usual defaults.
        /// </summary>
        public static readonly BindableProperty MaskProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, string>(o => o.Mask, (string)TextEdit.MaskProperty.DefaultValue, BindingMode.OneWay);
        public static readonly BindableProperty MaskPlaceholderCharProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, char>(o => o.MaskPlaceholderChar, (char)TextEdit.MaskPlaceholderCharProperty.DefaultValue, BindingMode.OneWay);
        public static readonly BindableProperty KeyboardProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, Microsoft.Maui.Keyboard>(o => o.Keyboard, (Microsoft.Maui.Keyboard)TextEditBase.KeyboardProperty.DefaultValue, BindingMode.OneWay);
        public static readonly BindableProperty SuffixProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, string>(t => t.Suffix, string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty PrefixProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, string>(t => t.Prefix, string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty AffixIndentProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, double>(t => t.AffixIndent, 0.0, BindingMode.OneWay);
        public static readonly BindableProperty AffixFontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, FontAttributes>(t => t.AffixFontAttributes, FontAttributes.None, BindingMode.OneWay);
        /// <summary>
        /// A default of 0.0 is not a usable size; callers that need the size should use
        /// GetActualAffixFontSize, which replaces an unset value with the appearance font size.
        /// </summary>
        public static readonly BindableProperty AffixFontSizeProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, double>(t => t.AffixFontSize, 0.0, BindingMode.OneWay);
        public static readonly BindableProperty AffixFontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, string>(t => t.AffixFontFamily, null, BindingMode.OneWay);
        /// <summary>
        /// While this property is unset, GetActualAffixColor returns the appearance font color
        /// instead of this transparent default.
        /// </summary>
        public static readonly BindableProperty AffixColorProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, Color>(t => t.AffixColor, DXColor.Transparent, BindingMode.OneWay);

        public string Mask {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }
        public char MaskPlaceholderChar {
            get { return (char)GetValue(MaskPlaceholderCharProperty); }
            set { SetValue(MaskPlaceholderCharProperty, value); }
        }
        public Microsoft.Maui.Keyboard Keyboard {
            get { return (Microsoft.Maui.Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }
        public string Suffix {
            get { return (string)GetValue(SuffixProperty); }
            set { SetValue(SuffixProperty, value); }
        }
        public string Prefix {
            get { return (string)GetValue(PrefixProperty); }
            set { SetValue(PrefixProperty, value); }
        }
        public double AffixIndent {
            get { return (double)GetValue(AffixIndentProperty); }
            set { SetValue(AffixIndentProperty, value); }
        }
        public FontAttributes AffixFontAttributes {
            get { return (FontAttributes)GetValue(AffixFontAttributesProperty); }
            set { SetValue(AffixFontAttributesProperty, value); }
        }
        /// <summary>
        /// The converter lets XAML give the size as a named font size as well as a number.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double AffixFontSize {
            get { return (double)GetValue(AffixFontSizeProperty); }
            set { SetValue(AffixFontSizeProperty, value); }
        }
        public string AffixFontFamily {
            get { return (string)GetValue(AffixFontFamilyProperty); }
            set { SetValue(AffixFontFamilyProperty, value); }
        }
        public Color AffixColor {
            get { return (Color)GetValue(AffixColorProperty); }
            set { SetValue(AffixColorProperty, value); }
        }
        /// <summary>
        /// A null or empty Mask means multiline editing; any non-empty mask forces a single-line
        /// editor.
        /// </summary>
        internal bool IsSingleLine {
            get { return !string.IsNullOrEmpty(Mask); }
        }
        /// <summary>
        /// The check uses IsSet rather than a comparison with the default, so an explicit 0.0 still
        /// overrides the appearance size. For example, with the property never assigned and an
        /// appearance size of 14, the result is 14.
        /// </summary>
        internal double GetActualAffixFontSize() {
            return IsSet(AffixFontSizeProperty) ? AffixFontSize : ActualAppearance.FontSize;
        }
        internal string GetActualAffixFontFamily() {
            return IsSet(AffixFontFamilyProperty) ? AffixFontFamily : ActualAppearance.FontFamily;
        }
        internal Color GetActualAffixColor() {
            return IsSet(AffixColorProperty) ? AffixColor : ActualAppearance.FontColor;
        }
        internal FontAttributes GetActualAffixFontAttributes() {
            return IsSet(AffixFontAttributesProperty) ? AffixFontAttributes : ActualAppearance.FontAttributes;
        }
        /// <summary>
        /// The isAutoRow flag does not affect which editor type is created.
        /// </summary>
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return IsSingleLine ? new TextEdit() : new MultilineEdit();
        }
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            // The cast relies on the editor coming from CreateEditorCore; both TextEdit and
            // MultilineEdit are TextEditBase.
            TextEditBase editor = (TextEditBase)editableView;
            editor.Keyboard = Keyboard;
            // Mask settings are applied only to TextEdit; a MultilineEdit keeps its own mask
            // defaults.
            TextEdit textEdit = editor as TextEdit;
            if(textEdit != null) {
                textEdit.Mask = Mask;
                textEdit.MaskPlaceholderChar = MaskPlaceholderChar;
            }
        }
        /// <summary>
        /// The handler holds the column only weakly, so a live editor does not keep the column
        /// alive. The second lambda removes the handler from the editor's TextChanged. Non-auto
        /// rows report changes through OnValueChanged with the sender and args, and auto rows
        /// through OnEditorValueChanged with the editor itself.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            TextEditBase editor = (TextEditBase)editableView;
            if(!isAutoRow)
                editor.TextChanged += new DevExpress.Data.Utils.WeakEventHandler<TextColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((TextEditBase)x).TextChanged -= wh.Handler, wh => new EventHandler(wh.OnEvent)).Handler;
            else
                editor.TextChanged += new DevExpress.Data.Utils.WeakEventHandler<TextColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((TextEditBase)x).TextChanged -= wh.Handler, wh => new EventHandler(wh.OnEvent)).Handler;
        }
        /// <summary>
        /// The edit value is the raw Text string; no conversion to the underlying field type
        /// happens here.
        /// </summary>
        internal override object GetEditValue(VisualElement editableView) {
            return ((TextEditBase)editableView).Text;
        }
        /// <summary>
        /// A null value clears the text to null; any other value is shown via ToString, so an int
        /// 42 becomes "42".
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ((TextEditBase)editableView).Text = value != null ? value.ToString() : null;
        }
        /// <summary>
        /// Focus is moved into the editor first, and then the caret goes after the last character.
        /// For example, the text "abc" gets cursor position 3. For null or empty text the cursor is
        /// left unchanged.
        /// </summary>
        internal override void OnOpenEditableView(VisualElement editableView) {
            InputHelper.FocusFirstFocusable(editableView, true);
            TextEditBase editor = (TextEditBase)editableView;
            if(!string.IsNullOrEmpty(editor.Text)) {
                editor.CursorPosition = editor.Text.Length;
            }
        }
        /// <summary>
        /// Double dispatch: the visitor's Visit overload for TextColumn is chosen by this column's
        /// static type.
        /// </summary>
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
