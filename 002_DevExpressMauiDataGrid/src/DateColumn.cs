/*
 * Defines a grid column whose cells are edited with a DateEdit. The column holds picker settings
 * as bindable properties and assigns them to each editor it creates. It subscribes to the editor's
 * picker events through weak handlers and re-raises them from the column. It also sets the
 * column's date-specific filter condition, grouping interval and default display format. The grid
 * creates the editor, then calls SetupEditor and SubscribeEditor on it; date values move between
 * the grid and the editor through GetEditValue and UpdateEditableViewContent.
 */
using DevExpress.Data;
using DevExpress.Data.Utils;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Editors.Internal;
using Microsoft.Maui.Controls;
using System;

namespace DevExpress.Maui.DataGrid {
    public class DateColumn : TextColumnBase {
        /// <summary>
        /// The defaults DateTime.MinValue and DateTime.MaxValue for MinDate and MaxDate leave the
        /// picker range unlimited until they are set.
        /// </summary>
        public static readonly BindableProperty MinDateProperty = BindableRegistrar<DateColumn>.Register(x => x.MinDate)
            .WithDefaultValue(DateTime.MinValue).AsProperty();
        public static readonly BindableProperty MaxDateProperty = BindableRegistrar<DateColumn>.Register(x => x.MaxDate)
            .WithDefaultValue(DateTime.MaxValue).AsProperty();
        public static readonly BindableProperty UseNativePickerProperty = BindableRegistrar<DateColumn>.Register(x => x.UseNativePicker)
            .WithDefaultValue(false).AsProperty();
        /// <summary>
        /// Unlike the other properties, this one has no explicit default value and binds TwoWay by
        /// default.
        /// </summary>
        public static readonly BindableProperty PickerActiveViewTypeProperty = BindableRegistrar<DateColumn>.Register(x => x.PickerActiveViewType)
            .WithDefaultBinding(BindingMode.TwoWay).AsProperty();
        /// <summary>
        /// This default is read from CultureInfo.CurrentCulture once, when the static field is
        /// initialized, so a later change of the current culture does not change it.
        /// </summary>
        public static readonly BindableProperty PickerFirstDayOfWeekProperty = BindableRegistrar<DateColumn>.Register(x => x.PickerFirstDayOfWeek)
            .WithDefaultValue(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek).AsProperty();
        public static readonly BindableProperty PickerShowTrailingDaysProperty = BindableRegistrar<DateColumn>.Register(x => x.PickerShowTrailingDays)
            .WithDefaultValue(false).AsProperty();
        /// <summary>
        /// DateTime.Today is also evaluated once, at static initialization, so the default stays
        /// the date on which the type was first used.
        /// </summary>
        public static readonly BindableProperty PickerDisplayDateProperty = BindableRegistrar<DateColumn>.Register(x => x.PickerDisplayDate)
            .WithDefaultValue(DateTime.Today).AsProperty();
        public static readonly BindableProperty IsDateIconVisibleProperty = BindableRegistrar<DateColumn>.Register<bool>(x => x.IsDateIconVisible)
            .WithDefaultValue(false).AsProperty();

        /// <summary>
        /// These events are raised by the matching On... methods below, which the weak handlers
        /// attached in SubscribeEditor call when the editor fires its own events.
        /// </summary>
        public event EventHandler<DisableDateEventArgs> PickerDisableDate;
        public event EventHandler<CustomDayOfWeekCellAppearanceEventArgs> PickerCustomDayOfWeekCellAppearance;
        public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomDayCellAppearance;
        public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomMonthCellAppearance;
        public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomYearCellAppearance;

        public DateColumn() { }
        public DateTime MinDate {
            get { return (DateTime)GetValue(MinDateProperty); }
            set { SetValue(MinDateProperty, value); }
        }
        public DateTime MaxDate {
            get { return (DateTime)GetValue(MaxDateProperty); }
            set { SetValue(MaxDateProperty, value); }
        }
        public bool UseNativePicker {
            get { return (bool)GetValue(UseNativePickerProperty); }
            set { SetValue(UseNativePickerProperty, value); }
        }
        public DXCalendarViewType PickerActiveViewType {
            get { return (DXCalendarViewType)GetValue(PickerActiveViewTypeProperty); }
            set { SetValue(PickerActiveViewTypeProperty, value); }
        }
        public DayOfWeek PickerFirstDayOfWeek {
            get { return (DayOfWeek)GetValue(PickerFirstDayOfWeekProperty); }
            set { SetValue(PickerFirstDayOfWeekProperty, value); }
        }
        public bool PickerShowTrailingDays {
            get { return (bool)GetValue(PickerShowTrailingDaysProperty); }
            set { SetValue(PickerShowTrailingDaysProperty, value); }
        }
        public DateTime PickerDisplayDate {
            get { return (DateTime)GetValue(PickerDisplayDateProperty); }
            set { SetValue(PickerDisplayDateProperty, value); }
        }
        public bool IsDateIconVisible {
            get { return (bool)GetValue(IsDateIconVisibleProperty); }
            set { SetValue(IsDateIconVisibleProperty, value); }
        }

        /// <summary>
        /// Value filtering compares whole dates with Equals; every other filter mode falls back to
        /// Contains.
        /// </summary>
        protected override DataFilterCondition DefaultAutoFilterCondition {
            get { return FilterMode == DataFilterMode.Value ? DataFilterCondition.Equals : DataFilterCondition.Contains; }
        }
        /// <summary>
        /// "d" is the .NET standard short-date format specifier.
        /// </summary>
        protected override string GetDefaultDisplayText() {
            return "d";
        }
        /// <summary>
        /// Only Default is remapped, to Date, so grouping is by calendar day unless another
        /// interval is set. An explicit value such as Month is returned unchanged.
        /// </summary>
        protected override DataGroupInterval CalculateActualColumnGroupInterval() {
            return GroupInterval == DataGroupInterval.Default ? DataGroupInterval.Date : GroupInterval;
        }
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new DateEdit();
        }
        /// <summary>
        /// The base setup runs first, then the column's current property values are assigned to the
        /// DateEdit. The start and end icons are always hidden, while the date icon follows
        /// IsDateIconVisible.
        /// </summary>
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            // The cast assumes the view came from CreateEditorCore, which always returns a
            // DateEdit; any other view type throws InvalidCastException.
            DateEdit dateEdit = (DateEdit)editableView;
            EditorsHelper.UpdateValueOnFocus(dateEdit, false);
            dateEdit.UseNativePicker = UseNativePicker;
            dateEdit.PickerFirstDayOfWeek = PickerFirstDayOfWeek;
            dateEdit.PickerShowTrailingDays = PickerShowTrailingDays;
            dateEdit.PickerDisplayDate = PickerDisplayDate;
            dateEdit.PickerActiveViewType = PickerActiveViewType;
            dateEdit.DisplayFormat = DisplayFormat;
            dateEdit.MinDate = MinDate;
            dateEdit.MaxDate = MaxDate;
            dateEdit.IsDateIconVisible = IsDateIconVisible;
            dateEdit.IsEndIconVisible = false;
            dateEdit.IsStartIconVisible = false;
        }
        /// <summary>
        /// Each WeakEventHandler receives the column, a callback that forwards to the column's
        /// matching On... method, and a lambda that removes the handler from the DateEdit.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            DateEdit dateEdit = (DateEdit)editableView;
            dateEdit.PickerCustomDayCellAppearance += new WeakEventHandler<DateColumn, CustomSelectableCellAppearanceEventArgs, EventHandler<CustomSelectableCellAppearanceEventArgs>>(this, (x, s, e) => x.OnPickerCustomDayCellAppearance(s, e), (wh, x) => ((DateEdit)x).PickerCustomDayCellAppearance -= wh.Handler, wh => wh.OnEvent).Handler;
            dateEdit.PickerCustomDayOfWeekCellAppearance += new WeakEventHandler<DateColumn, CustomDayOfWeekCellAppearanceEventArgs, EventHandler<CustomDayOfWeekCellAppearanceEventArgs>>(this, (x, s, e) => x.OnPickerCustomDayOfWeekCellAppearance(s, e), (wh, x) => ((DateEdit)x).PickerCustomDayOfWeekCellAppearance -= wh.Handler, wh => wh.OnEvent).Handler;
            dateEdit.PickerCustomMonthCellAppearance += new WeakEventHandler<DateColumn, CustomSelectableCellAppearanceEventArgs, EventHandler<CustomSelectableCellAppearanceEventArgs>>(this, (x, s, e) => x.OnPickerCustomMonthCellAppearance(s, e), (wh, x) => ((DateEdit)x).PickerCustomMonthCellAppearance -= wh.Handler, wh => wh.OnEvent).Handler;
            dateEdit.PickerCustomYearCellAppearance += new WeakEventHandler<DateColumn, CustomSelectableCellAppearanceEventArgs, EventHandler<CustomSelectableCellAppearanceEventArgs>>(this, (x, s, e) => x.OnPickerCustomYearCellAppearance(s, e), (wh, x) => ((DateEdit)x).PickerCustomYearCellAppearance -= wh.Handler, wh => wh.OnEvent).Handler;
            dateEdit.PickerDisableDate += new WeakEventHandler<DateColumn, DisableDateEventArgs, EventHandler<DisableDateEventArgs>>(this, (x, s, e) => x.OnPickerDisableDate(s, e), (wh, x) => ((DateEdit)x).PickerDisableDate -= wh.Handler, wh => wh.OnEvent).Handler;
            // In an ordinary row, DateChanged goes to OnValueChanged with the original sender and
            // args. In the auto row, it goes to OnEditorValueChanged with the sender cast to
            // VisualElement.
            if(!isAutoRow)
                dateEdit.DateChanged += new WeakEventHandler<DateColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((DateEdit)x).DateChanged -= wh.Handler, wh => wh.OnEvent).Handler;
            else
                dateEdit.DateChanged += new WeakEventHandler<DateColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((DateEdit)x).DateChanged -= wh.Handler, wh => wh.OnEvent).Handler;
        }
        /// <summary>
        /// Returns the editor's Date unchanged, so a cleared editor yields null to the caller.
        /// </summary>
        internal override object GetEditValue(VisualElement editableView) {
            return ((DateEdit)editableView).Date;
        }
        /// <summary>
        /// Focus is set before the picker is opened, so the picker is shown on an editor that
        /// already has focus.
        /// </summary>
        internal override void OnOpenEditableView(VisualElement editableView) {
            editableView.Focus();
            ((DateEdit)editableView).IsPickerShown = true;
        }
        /// <summary>
        /// The "as DateTime?" conversion turns any value that is not a DateTime, including null or
        /// a string, into null, which clears the editor's date instead of throwing.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ((DateEdit)editableView).Date = value as DateTime?;
        }
        /// <summary>
        /// Re-raises the editor's event from the column. The sender is still the DateEdit, not the
        /// column, and the same args object is passed, so changes handlers make to it reach the
        /// editor. With no subscribers this does nothing.
        /// </summary>
        internal void OnPickerCustomDayCellAppearance(object sender, CustomSelectableCellAppearanceEventArgs e) {
            if(PickerCustomDayCellAppearance != null) {
                PickerCustomDayCellAppearance(sender, e);
            }
        }
        /// <summary>
        /// Same forwarding as the day-cell handler, for the day-of-week header cells.
        /// </summary>
        internal void OnPickerCustomDayOfWeekCellAppearance(object sender, CustomDayOfWeekCellAppearanceEventArgs e) {
            if(PickerCustomDayOfWeekCellAppearance != null) {
                PickerCustomDayOfWeekCellAppearance(sender, e);
            }
        }
        /// <summary>
        /// Forwards month-cell appearance requests from the editor's picker in the same way.
        /// </summary>
        internal void OnPickerCustomMonthCellAppearance(object sender, CustomSelectableCellAppearanceEventArgs e) {
            if(PickerCustomMonthCellAppearance != null) {
                PickerCustomMonthCellAppearance(sender, e);
            }
        }
        /// <summary>
        /// Forwards year-cell appearance requests from the editor's picker in the same way.
        /// </summary>
        internal void OnPickerCustomYearCellAppearance(object sender, CustomSelectableCellAppearanceEventArgs e) {
            if(PickerCustomYearCellAppearance != null) {
                PickerCustomYearCellAppearance(sender, e);
            }
        }
        /// <summary>
        /// Handlers receive the editor's DisableDateEventArgs directly, so whatever they set on it
        /// is what the DateEdit reads after the event.
        /// </summary>
        internal void OnPickerDisableDate(object sender, DisableDateEventArgs e) {
            if(PickerDisableDate != null) {
                PickerDisableDate(sender, e);
            }
        }
        /// <summary>
        /// Double dispatch: the visitor's DateColumn overload of Visit is chosen here, at compile
        /// time, from the static type of this.
        /// </summary>
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
