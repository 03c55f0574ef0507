using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Internal {
    /// <summary>
    /// The grid's light and dark theme resources. No theme ships with this build: both are empty,
    /// so every appearance value that is not set falls back to its property's default.
    /// </summary>
    static class ThemeResourceProvider {
        public static ResourceDictionary LightTheme { get; } = new ResourceDictionary();
        public static ResourceDictionary DarkTheme { get; } = new ResourceDictionary();
    }
}
