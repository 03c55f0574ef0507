// Stand-in for the editors library: the editors the app and the grid name, with bindable
// properties for what XAML sets, plain properties for what code sets, values that work and the
// change events the grid subscribes to. Nothing is drawn on plain net10.0.
using DevExpress.Maui.Core;
using Microsoft.Maui.Controls.Internals;

namespace DevExpress.Maui.Editors;

public enum AutofillContentType { None, Password }
public enum CheckBoxPosition { Default, Start, End }
public enum LoadingProgressMode { Default }
public enum UpDownIconAlignment { Default, Start, End }
public enum TimeFormatMode { InheritedFormatter, HourFormat12, HourFormat24 }
public enum DXCalendarViewType { Day }
public enum AutoCompleteEditTextChangeReason { UserInput }

public class EditBase : ContentView
{
    protected static BindableProperty Create<TOwner, T>(string name, T defaultValue = default) =>
        BindableProperty.Create(name, typeof(T), typeof(TOwner), defaultValue, BindingMode.TwoWay);

    public static readonly BindableProperty LabelTextProperty = Create<EditBase, string>(nameof(LabelText));
    public static readonly BindableProperty LabelFontSizeProperty = Create<EditBase, double>(nameof(LabelFontSize));
    public static readonly BindableProperty LabelColorProperty = Create<EditBase, Color>(nameof(LabelColor));
    public static readonly BindableProperty FocusedLabelColorProperty = Create<EditBase, Color>(nameof(FocusedLabelColor));
    public static readonly BindableProperty FocusedBorderColorProperty = Create<EditBase, Color>(nameof(FocusedBorderColor));
    public static readonly BindableProperty TextColorProperty = Create<EditBase, Color>(nameof(TextColor));
    public static readonly BindableProperty TextFontSizeProperty = Create<EditBase, double>(nameof(TextFontSize));

    public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
    public double LabelFontSize { get => (double)GetValue(LabelFontSizeProperty); set => SetValue(LabelFontSizeProperty, value); }
    public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
    public Color FocusedLabelColor { get => (Color)GetValue(FocusedLabelColorProperty); set => SetValue(FocusedLabelColorProperty, value); }
    public Color FocusedBorderColor { get => (Color)GetValue(FocusedBorderColorProperty); set => SetValue(FocusedBorderColorProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double TextFontSize { get => (double)GetValue(TextFontSizeProperty); set => SetValue(TextFontSizeProperty, value); }

    public double BoxMinHeight { get; set; }
    public Thickness BoxPadding { get; set; }
    public double BorderThickness { get; set; }
    public double FocusedBorderThickness { get; set; }
    public CornerRadius CornerRadius { get; set; }
    public bool IsStartIconVisible { get; set; }
    public bool IsEndIconVisible { get; set; }
    public bool IsErrorIconVisible { get; set; }
    public TextAlignment TextHorizontalAlignment { get; set; }
    public TextAlignment TextVerticalAlignment { get; set; }
    public LayoutAlignment IconVerticalAlignment { get; set; }
    public string TextFontFamily { get; set; }
    public IconVisibility ClearIconVisibility { get; set; }
    public string PlaceholderText { get; set; }

    /// <summary>Sets a property and raises the change event when the value differs.</summary>
    protected void Change<T>(ref T field, T value, EventHandler handler)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return;
        field = value;
        handler?.Invoke(this, EventArgs.Empty);
    }
}

public class TextEditBase : EditBase
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextEditBase), null, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((TextEditBase)b).TextChanged?.Invoke(b, EventArgs.Empty));
    public static readonly BindableProperty KeyboardProperty = Create<TextEditBase, Keyboard>(nameof(Keyboard), Keyboard.Default);

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
    public int CursorPosition { get; set; }
    public event EventHandler TextChanged;
}

public class TextEdit : TextEditBase
{
    public static readonly BindableProperty MaskProperty = Create<TextEdit, string>(nameof(Mask));
    public static readonly BindableProperty MaskPlaceholderCharProperty = Create<TextEdit, char>(nameof(MaskPlaceholderChar), '_');
    public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
    public char MaskPlaceholderChar { get => (char)GetValue(MaskPlaceholderCharProperty); set => SetValue(MaskPlaceholderCharProperty, value); }
}

public class MultilineEdit : TextEditBase
{
}

public class PasswordEdit : TextEditBase
{
    public static readonly BindableProperty PasswordIconColorProperty = Create<PasswordEdit, Color>(nameof(PasswordIconColor));
    public static readonly BindableProperty PasswordIconVisibilityProperty = Create<PasswordEdit, IconVisibility>(nameof(PasswordIconVisibility));
    public static readonly BindableProperty AutofillContentTypeProperty = Create<PasswordEdit, AutofillContentType>(nameof(AutofillContentType));

    public Color PasswordIconColor { get => (Color)GetValue(PasswordIconColorProperty); set => SetValue(PasswordIconColorProperty, value); }
    public IconVisibility PasswordIconVisibility { get => (IconVisibility)GetValue(PasswordIconVisibilityProperty); set => SetValue(PasswordIconVisibilityProperty, value); }
    public AutofillContentType AutofillContentType { get => (AutofillContentType)GetValue(AutofillContentTypeProperty); set => SetValue(AutofillContentTypeProperty, value); }
}

public class NumericEdit : EditBase
{
    object value;
    public object Value { get => value; set => Change(ref this.value, value, ValueChanged); }
    public string DisplayFormat { get; set; }
    public decimal MinValue { get; set; } = decimal.MinValue;
    public decimal MaxValue { get; set; } = decimal.MaxValue;
    public bool AllowLooping { get; set; }
    public bool AllowNullValue { get; set; }
    public decimal StepValue { get; set; } = 1;
    public int MaxDecimalDigitCount { get; set; }
    public bool SelectValueOnFocus { get; set; }
    public ReturnType ReturnType { get; set; }
    public bool IsUpDownIconVisible { get; set; }
    public UpDownIconAlignment UpDownIconAlignment { get; set; }
    public event EventHandler ValueChanged;
}

public class DateEdit : EditBase
{
    DateTime? date;
    public DateTime? Date { get => date; set => Change(ref date, value, DateChanged); }
    public bool UseNativePicker { get; set; }
    public DayOfWeek PickerFirstDayOfWeek { get; set; }
    public bool PickerShowTrailingDays { get; set; }
    public DateTime PickerDisplayDate { get; set; }
    public DXCalendarViewType PickerActiveViewType { get; set; }
    public string DisplayFormat { get; set; }
    public DateTime MinDate { get; set; } = DateTime.MinValue;
    public DateTime MaxDate { get; set; } = DateTime.MaxValue;
    public bool IsDateIconVisible { get; set; }
    /// <summary>
    /// Setting this shows nothing in this stub. In the library it opens the editor's date picker.
    /// </summary>
    public bool IsPickerShown { get; set; }
    public event EventHandler DateChanged;
    /// <summary>
    /// No calendar is drawn in this stub, so none of these picker events is ever raised. The
    /// library's editor raises them as its picker lays out its cells and decides which dates are
    /// disabled.
    /// </summary>
    public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomDayCellAppearance;
    public event EventHandler<CustomDayOfWeekCellAppearanceEventArgs> PickerCustomDayOfWeekCellAppearance;
    public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomMonthCellAppearance;
    public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomYearCellAppearance;
    public event EventHandler<DisableDateEventArgs> PickerDisableDate;
}

public class TimeEdit : EditBase
{
    DateTime? time;
    public DateTime? Time { get => time; set => Change(ref time, value, TimeChanged); }
    public TimeSpan TimeSpan { get => time?.TimeOfDay ?? TimeSpan.Zero; set => Time = DateTime.Today + value; }
    public TimeFormatMode TimeFormatMode { get; set; }
    public bool IsTimeIconVisible { get; set; }
    /// <summary>
    /// As with DateEdit, setting this opens no picker in this stub.
    /// </summary>
    public bool IsPickerShown { get; set; }
    public event EventHandler TimeChanged;
}

public class CheckEdit : EditBase
{
    bool? isChecked = false;
    public bool? IsChecked { get => isChecked; set => Change(ref isChecked, value, CheckedChanged); }
    public double CheckBoxIndent { get; set; }
    public bool AllowIndeterminateInput { get; set; }
    public CheckBoxPosition CheckBoxPosition { get; set; }
    public TextAlignment CheckBoxAlignment { get; set; }
    public Color CheckedCheckBoxColor { get; set; }
    public Color CheckBoxColor { get; set; }
    public event EventHandler CheckedChanged;
}

/// <summary>A drop-down list: SelectedValue is the chosen item's ValueMember (or the item itself).</summary>
public class ComboBoxEdit : EditBase
{
    object selectedValue;
    public System.Collections.IEnumerable ItemsSource { get; set; }
    public string ValueMember { get; set; }
    public string DisplayMember { get; set; }
    public bool IsFilterEnabled { get; set; }
    public DataFilterCondition FilterCondition { get; set; }
    public StringComparison FilterComparisonType { get; set; }
    public bool IsDropDownIconVisible { get; set; }
    public bool IsDropDownOpen { get; set; }
    public object SelectedValue { get => selectedValue; set => Change(ref selectedValue, value, SelectionChanged); }
    public event EventHandler SelectionChanged;
}

public class AutoCompleteEdit : EditBase
{
    /// <summary>
    /// Every change reports UserInput in this stub, including text set from code or through the
    /// data form item's Value. The library's editor tells typed text, picked suggestions and
    /// changes made in code apart by their reason, so handlers that filter on Reason see a
    /// different stream of events here.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoCompleteEdit), null, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((AutoCompleteEdit)b).TextChanged?.Invoke(b, new AutoCompleteEditTextChangedEventArgs(AutoCompleteEditTextChangeReason.UserInput)));
    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Thickness DropDownItemPadding { get; set; }
    public string NoResultsFoundText { get; set; }
    public LoadingProgressMode LoadingProgressMode { get; set; }
    public string DisplayMember { get; set; }
    public ItemsSourceProviderBase ItemsSourceProvider { get; set; }
    public IconVisibility SubmitIconVisibility { get; set; }
    public event EventHandler<AutoCompleteEditTextChangedEventArgs> TextChanged;
}

/// <summary>Gives an auto-complete editor its suggestions for the typed text.</summary>
public abstract class ItemsSourceProviderBase : BindableObject
{
}

public class AutoCompleteEditTextChangedEventArgs : EventArgs
{
    public AutoCompleteEditTextChangedEventArgs(AutoCompleteEditTextChangeReason reason) => Reason = reason;
    public AutoCompleteEditTextChangeReason Reason { get; }
}

public class DisableDateEventArgs : EventArgs { }

public class CustomSelectableCellAppearanceEventArgs : EventArgs { }

public class CustomDayOfWeekCellAppearanceEventArgs : EventArgs { }
