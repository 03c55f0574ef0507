// Stand-in for the controls library's popup: a content view shown while IsOpen. Closing it, by
// code or by a tap outside (TapOutside, when AllowScrim), raises Closing; a cancelled close
// leaves it open.
using System.ComponentModel;

namespace DevExpress.Maui.Controls;

public enum PopupVerticalAlignment { Top, Center, Bottom, Stretch }
public enum PopupHorizontalAlignment { Start, Center, End, Stretch, Right }
public enum Placement { Top, Bottom, Right }

public class DXPopup : ContentView
{
    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(DXPopup), false,
        propertyChanged: (b, o, n) => ((DXPopup)b).IsVisible = (bool)n,
        coerceValue: (b, value) => ((DXPopup)b).CoerceIsOpen((bool)value));

    public DXPopup() => IsVisible = false;

    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public bool AllowScrim { get; set; }
    public bool AllowAnimation { get; set; }
    public bool AllowShadow { get; set; }
    public PopupVerticalAlignment VerticalAlignment { get; set; }
    public PopupHorizontalAlignment HorizontalAlignment { get; set; }
    public Placement Placement { get; set; }
    public CornerRadius CornerRadius { get; set; }

    public event EventHandler<CancelEventArgs> Closing;

    public void TapOutside()
    {
        if (AllowScrim)
            IsOpen = false;
    }

    bool CoerceIsOpen(bool value)
    {
        if (value || !IsOpen)
            return value;
        var args = new CancelEventArgs();
        Closing?.Invoke(this, args);
        return args.Cancel;
    }
}
