// Stand-in for the editors library's text editors: bindable properties for what the app's XAML
// sets, and a Text that works. Nothing is drawn on plain net10.0.
namespace DevExpress.Maui.Editors;

public enum IconVisibility { Auto, Always, Never }
public enum AutofillContentType { None, Password, Username }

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
}

public class TextEditBase : EditBase
{
    public static readonly BindableProperty TextProperty = Create<TextEditBase, string>(nameof(Text));
    public static readonly BindableProperty KeyboardProperty = Create<TextEditBase, Keyboard>(nameof(Keyboard), Keyboard.Default);

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
}

public class TextEdit : TextEditBase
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
