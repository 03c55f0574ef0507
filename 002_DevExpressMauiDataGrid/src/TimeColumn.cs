/*
 * Grid column for time values edited with a TimeEdit. TimeFormatMode picks the 24-hour or 12-hour
 * default display pattern and, when it changes, announces a DisplayFormat change. The editor is
 * configured, subscribed to TimeChanged and filled from cell values. Its value is read back as
 * DateTime or TimeSpan depending on the column's data type.
 */
using System;
using DevExpress.Data.Utils;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Editors.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    public class TimeColumn : TextColumnBase {
        public static readonly BindableProperty TimeFormatModeProperty = BindableRegistrar<TimeColumn>
            .Register(x => x.TimeFormatMode)
            .WithDefaultValue(TimeFormatMode.InheritedFormatter)
            .WithDefaultBinding(BindingMode.OneWay)
            .WhenChanged((TimeColumn x, TimeFormatMode o, TimeFormatMode n) => x.OnTimeFormatModeChanged())
            .AsProperty();
        public static readonly BindableProperty IsTimeIconVisibleProperty = BindableRegistrar<TimeColumn>
            .Register(x => x.IsTimeIconVisible)
            .WithDefaultValue(false)
            .WithDefaultBinding(BindingMode.OneWay)
            .AsProperty();

        public TimeFormatMode TimeFormatMode {
            get { return (TimeFormatMode)GetValue(TimeFormatModeProperty); }
            set { SetValue(TimeFormatModeProperty, value); }
        }
        public bool IsTimeIconVisible {
            get { return (bool)GetValue(IsTimeIconVisibleProperty); }
            set { SetValue(IsTimeIconVisibleProperty, value); }
        }

        /// <summary>
        /// MultiSelect filtering compares whole values with Equals; every other filter mode matches
        /// with Like.
        /// </summary>
        protected override DataFilterCondition DefaultAutoFilterCondition {
            get { return FilterMode == DataFilterMode.MultiSelect ? DataFilterCondition.Equals : DataFilterCondition.Like; }
        }

        protected override string GetDefaultDisplayText() {
            // EditorsHelper decides from TimeFormatMode whether the 24-hour "HH:mm" or the 12-hour
            // "hh:mm tt" pattern is used.
            return EditorsHelper.GetIs24HourFormat(TimeFormatMode) ? "HH:mm" : "hh:mm tt";
        }
        protected override DataGroupInterval CalculateActualColumnGroupInterval() {
            // Default is mapped to Value, so rows group by exact time unless another interval is
            // chosen.
            return GroupInterval == DataGroupInterval.Default ? DataGroupInterval.Value : GroupInterval;
        }
        protected virtual void OnTimeFormatModeChanged() {
            // Announces DisplayFormat because the default display text from GetDefaultDisplayText
            // depends on TimeFormatMode.
            OnPropertyChanged(DisplayFormatProperty.PropertyName);
        }
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new TimeEdit();
        }
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            TimeEdit editor = (TimeEdit)editableView;
            EditorsHelper.UpdateValueOnFocus(editor, false);
            editor.TimeFormatMode = TimeFormatMode;
            editor.IsTimeIconVisible = IsTimeIconVisible;
            editor.IsEndIconVisible = false;
            editor.IsStartIconVisible = false;
        }
        /// <summary>
        /// Regular rows route TimeChanged to OnValueChanged with the sender and args, and auto rows
        /// route it to OnEditorValueChanged with the editor. In both cases the second lambda
        /// detaches the handler from TimeChanged, and the third wraps OnEvent as an EventHandler.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            TimeEdit editor = (TimeEdit)editableView;
            if(!isAutoRow)
                editor.TimeChanged += new WeakEventHandler<TimeColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((TimeEdit)x).TimeChanged -= wh.Handler, wh => new EventHandler(wh.OnEvent)).Handler;
            else
                editor.TimeChanged += new WeakEventHandler<TimeColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((TimeEdit)x).TimeChanged -= wh.Handler, wh => new EventHandler(wh.OnEvent)).Handler;
        }
        /// <summary>
        /// A column typed DateTime or object, both assignable from DateTime, gets editor.Time; any
        /// other type, such as TimeSpan, gets editor.TimeSpan.
        /// </summary>
        internal override object GetEditValue(VisualElement editableView) {
            Type dataType = GetColumnDataType();
            TimeEdit editor = editableView as TimeEdit;
            if(dataType.IsAssignableFrom(typeof(DateTime))) return editor.Time;
            return editor.TimeSpan;
        }
        /// <summary>
        /// The view is focused first, then the picker is opened.
        /// </summary>
        internal override void OnOpenEditableView(VisualElement editableView) {
            editableView.Focus();
            (editableView as TimeEdit).IsPickerShown = true;
        }
        /// <summary>
        /// Null clears Time and a DateTime sets Time. Anything else is unboxed as TimeSpan, so a
        /// value of another type throws InvalidCastException.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            TimeEdit editor = (TimeEdit)editableView;
            if(value == null)
                editor.Time = null;
            else if(value is DateTime)
                editor.Time = (DateTime)value;
            else editor.TimeSpan = (TimeSpan)value;
        }

        /// <summary>
        /// Double dispatch: calls the visitor's TimeColumn overload.
        /// </summary>
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
