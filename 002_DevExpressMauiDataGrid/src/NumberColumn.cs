/*
 * Edits numeric cell values with a NumericEdit. Each bindable property holds one editor setting.
 * SetupEditor assigns those settings to the editor directly rather than binding them.
 * SubscribeEditor sends the editor's ValueChanged to one of two column handlers, chosen by whether
 * the editor sits in the auto row. Incoming cell values become decimals by formatting them as text
 * and parsing them back.
 */
namespace DevExpress.Maui.DataGrid {
    using System;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using DevExpress.Maui.Editors;
    using DevExpress.Maui.Core;
    using DevExpress.Data;
    using DevExpress.Data.Utils;
    using Microsoft.Maui;
    using DevExpress.Maui.Core.Internal;
    using DevExpress.Maui.DataGrid.Internal;
    public class NumberColumn : TextColumnBase {
        /// <summary>
        /// MinValue and MaxValue default to the full decimal range, so values are not clamped
        /// unless these are set.
        /// </summary>
        public static readonly BindableProperty MinValueProperty = BindableRegistrar<NumberColumn>.Register(t => t.MinValue).WithDefaultValue(decimal.MinValue).AsProperty();
        public static readonly BindableProperty MaxValueProperty = BindableRegistrar<NumberColumn>.Register(t => t.MaxValue).WithDefaultValue(decimal.MaxValue).AsProperty();
        /// <summary>
        /// With the default step of 1, each up/down change moves the value by one.
        /// </summary>
        public static readonly BindableProperty StepValueProperty = BindableRegistrar<NumberColumn>.Register(t => t.StepValue).WithDefaultValue(1M).AsProperty();
        public static readonly BindableProperty MaxDecimalDigitCountProperty = BindableRegistrar<NumberColumn>.Register(t => t.MaxDecimalDigitCount).WithDefaultValue(-1).AsProperty();
        public static readonly BindableProperty AllowLoopingProperty = BindableRegistrar<NumberColumn>.Register(t => t.AllowLooping).WithDefaultValue(true).AsProperty();
        public static readonly BindableProperty SelectValueOnFocusProperty = BindableRegistrar<NumberColumn>.Register(t => t.SelectValueOnFocus).AsProperty();
        public static readonly BindableProperty AllowNullValueProperty = BindableRegistrar<NumberColumn>.Register(t => t.AllowNullValue).WithDefaultValue(false).AsProperty();
        public static readonly BindableProperty ReturnTypeProperty = BindableRegistrar<NumberColumn>.Register(t => t.ReturnType).AsProperty();
        public static readonly BindableProperty UpDownIconAlignmentProperty = BindableRegistrar<NumberColumn>.Register(t => t.UpDownIconAlignment).WithDefaultValue(default(UpDownIconAlignment)).AsProperty();
        public static readonly BindableProperty IsUpDownIconVisibleProperty = BindableRegistrar<NumberColumn>.Register(t => t.IsUpDownIconVisible).WithDefaultValue(false).AsProperty();
        public decimal MinValue {
            get => (decimal)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }
        public decimal MaxValue {
            get => (decimal)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }
        public decimal StepValue {
            get => (decimal)GetValue(StepValueProperty);
            set => SetValue(StepValueProperty, value);
        }
        public int MaxDecimalDigitCount {
            get => (int)GetValue(MaxDecimalDigitCountProperty);
            set => SetValue(MaxDecimalDigitCountProperty, value);
        }
        public bool AllowLooping {
            get => (bool)GetValue(AllowLoopingProperty);
            set => SetValue(AllowLoopingProperty, value);
        }
        public bool SelectValueOnFocus {
            get => (bool)GetValue(SelectValueOnFocusProperty);
            set => SetValue(SelectValueOnFocusProperty, value);
        }
        public bool AllowNullValue {
            get => (bool)GetValue(AllowNullValueProperty);
            set => SetValue(AllowNullValueProperty, value);
        }
        public ReturnType ReturnType {
            get => (ReturnType)GetValue(ReturnTypeProperty);
            set => SetValue(ReturnTypeProperty, value);
        }
        public UpDownIconAlignment UpDownIconAlignment {
            get => (UpDownIconAlignment)GetValue(UpDownIconAlignmentProperty);
            set => SetValue(UpDownIconAlignmentProperty, value);
        }
        public bool IsUpDownIconVisible {
            get => (bool)GetValue(IsUpDownIconVisibleProperty);
            set => SetValue(IsUpDownIconVisibleProperty, value);
        }
        protected override DataFilterCondition DefaultAutoFilterCondition { get => DataFilterCondition.Equals; }
        protected override TextAlignment GetDefaultHorizontalContentAlignment() {
            return TextAlignment.End;
        }
        protected override VisualElement CreateEditorCore(bool isAutoRow) => new NumericEdit();
        /// <summary>
        /// The base setup runs first, then the column's settings are assigned. Because these are
        /// plain assignments, a column property changed later does not reach this editor until
        /// setup runs again.
        /// </summary>
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            var editor = (NumericEdit)editableView;
            editor.DisplayFormat = DisplayFormat;
            editor.MinValue = MinValue;
            editor.MaxValue = MaxValue;
            editor.AllowLooping = AllowLooping;
            // The auto row always allows null, whatever AllowNullValue is set to. For example,
            // AllowNullValue false with isAutoRow true still gives the editor true.
            editor.AllowNullValue = isAutoRow || AllowNullValue;
            editor.StepValue = StepValue;
            editor.MaxDecimalDigitCount = MaxDecimalDigitCount;
            editor.SelectValueOnFocus = SelectValueOnFocus;
            editor.ReturnType = ReturnType;
            editor.IsUpDownIconVisible = IsUpDownIconVisible;
            editor.UpDownIconAlignment = UpDownIconAlignment;
            // An auto-row editor starts at 0 rather than empty.
            if(isAutoRow)
                editor.Value = 0;
        }
        /// <summary>
        /// Each handler wrapper takes the column, a callback to run on the event, and a delegate
        /// that removes the wrapper's handler from the editor's ValueChanged.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            var editor = ((NumericEdit)editableView);
            // A regular cell editor forwards the sender and arguments to OnValueChanged. The
            // auto-row editor instead passes only the sender, cast to VisualElement, to
            // OnEditorValueChanged.
            if(!isAutoRow)
                editor.ValueChanged += new WeakEventHandler<NumberColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (h, x) => ((NumericEdit)x).ValueChanged -= h.Handler, h => h.OnEvent).Handler;
            else
                editor.ValueChanged += new WeakEventHandler<NumberColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (h, x) => ((NumericEdit)x).ValueChanged -= h.Handler, h => h.OnEvent).Handler;
        }
        internal override object GetEditValue(VisualElement editableView) => ((NumericEdit)editableView).Value;
        /// <summary>
        /// Any value is turned into text and then parsed, so a null, an unparsable string or an
        /// unparsable object ends up as a null editor value. For example, the int 7 becomes "7" and
        /// then 7M, while "abc" becomes null. Both ToString and TryParse here use the current
        /// culture.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            decimal? newValue = ConvertFromString(value?.ToString());
            ((NumericEdit)editableView).Value = newValue;
        }
        internal override void OnOpenEditableView(VisualElement editableView) {
            // Focus moves to the first focusable element inside the editor as soon as it opens.
            InputHelper.FocusFirstFocusable(editableView, true);
        }
        internal override void Accept(IGridColumnVisitor visitor) => visitor.Visit(this);
        /// <summary>
        /// Returns null instead of throwing when the text is null, empty or not a valid decimal.
        /// </summary>
        internal static decimal? ConvertFromString(string stringValue) {
            decimal val;
            if(Decimal.TryParse(stringValue, out val))
                return val;
            return null;
        }
    }
}
