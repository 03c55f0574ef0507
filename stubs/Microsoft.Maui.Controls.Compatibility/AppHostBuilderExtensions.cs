// Stand-in for the MAUI compatibility package (not served here): the app's builder calls
// UseMauiCompatibility, which has no renderers to register on plain net10.0.
namespace Microsoft.Maui.Controls.Compatibility.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseMauiCompatibility(this MauiAppBuilder builder) => builder;
}
