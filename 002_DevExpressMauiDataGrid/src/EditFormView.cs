/*
 * Gives edit form templates a set of bindable appearance values and two calls that drive
 * validation through the EditRowViewModel. Commit re-submits every changed value, and
 * UpdateValidation has the view model raise its notifications again. DataGridView, Item and
 * ViewModel have internal setters, so only this assembly assigns them; while ViewModel is null,
 * both calls return at once. DataGridViewHandler maps the grid to a plain platform object and
 * rebuilds the grid's view on request.
 */
using System.Linq;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// The content an edit form template may use: it edits the row of its view model and, on
    /// Commit, hands the values to the grid's edit form page.
    /// </summary>
    public class EditFormView : ContentView, IAppearanceOwner {
        /// <summary>
        /// Thickness defaults to zero on every side, and the two font sizes default to 14 and 12.
        /// </summary>
        public static readonly BindableProperty ItemPaddingProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Thickness>(o => o.ItemPadding, default(Thickness));
        public static readonly BindableProperty FontSizeProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, double>(o => o.FontSize, 14d);
        /// <summary>
        /// The colors and ErrorFontFamily default to null, the same value as DXColor.Default.
        /// </summary>
        public static readonly BindableProperty FontColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.FontColor, null);
        public static readonly BindableProperty CheckedCheckBoxColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.CheckedCheckBoxColor, null);
        public static readonly BindableProperty CheckBoxColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.CheckBoxColor, null);
        public static readonly BindableProperty ErrorFontSizeProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, double>(o => o.ErrorFontSize, 12d);
        public static readonly BindableProperty ErrorFontColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.ErrorFontColor, null);
        public static readonly BindableProperty ErrorFontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, string>(o => o.ErrorFontFamily, null);

        public Thickness ItemPadding { get => (Thickness)GetValue(ItemPaddingProperty); set => SetValue(ItemPaddingProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color FontColor { get => (Color)GetValue(FontColorProperty); set => SetValue(FontColorProperty, value); }
        public Color CheckedCheckBoxColor { get => (Color)GetValue(CheckedCheckBoxColorProperty); set => SetValue(CheckedCheckBoxColorProperty, value); }
        public Color CheckBoxColor { get => (Color)GetValue(CheckBoxColorProperty); set => SetValue(CheckBoxColorProperty, value); }
        public double ErrorFontSize { get => (double)GetValue(ErrorFontSizeProperty); set => SetValue(ErrorFontSizeProperty, value); }
        public Color ErrorFontColor { get => (Color)GetValue(ErrorFontColorProperty); set => SetValue(ErrorFontColorProperty, value); }
        public string ErrorFontFamily { get => (string)GetValue(ErrorFontFamilyProperty); set => SetValue(ErrorFontFamilyProperty, value); }

        public DataGridView DataGridView { get; internal set; }
        public object Item { get; internal set; }
        public EditRowViewModel ViewModel { get; internal set; }

        /// <summary>Passes each changed value through the view model again, which validates it and keeps the errors.</summary>
        public void Commit() {
            if(ViewModel == null) return;
            // ToList copies the names first, so the loop is unaffected if SetValue changes
            // ChangedValues while it runs. Each field is set to the value it already holds in
            // Values.
            foreach(var fieldName in ViewModel.ChangedValues.ToList())
                ViewModel.SetValue(fieldName, ViewModel.Values[fieldName]);
        }
        /// <summary>Shows the view model's errors again; the bound views read them.</summary>
        public void UpdateValidation() => ViewModel?.Raise();

        bool IAppearanceOwner.IsLoaded => IsLoaded;
        /// <summary>
        /// No action is taken on appearance or theme changes.
        /// </summary>
        void IAppearanceOwner.OnAppearanceChanged(bool isThemeChanged) { }
    }

    /// <summary>The grid's MAUI handler; only the Android build has a native grid view to update.</summary>
    public class DataGridViewHandler : Microsoft.Maui.Handlers.ViewHandler<DataGridView, object> {
        public DataGridViewHandler() : base(ViewMapper) { }
        /// <summary>
        /// Returns a new plain object; rebuilding goes through VirtualView.GridView, not through
        /// this platform view.
        /// </summary>
        protected override object CreatePlatformView() => new object();
        /// <summary>
        /// Does nothing when there is no virtual view or its GridView is null.
        /// </summary>
        public void UpdateNativeView() => VirtualView?.GridView?.Rebuild();
    }
}
