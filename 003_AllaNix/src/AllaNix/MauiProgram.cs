/*
 * Builds the MAUI app, with App as root, DevExpress controls with localization, OpenSans and
 * Century Gothic fonts under aliases, and the ZXing barcode reader.
 */
using DevExpress.Maui;
using DevExpress.Maui.Editors;
using Microsoft.Maui.Media;
using ZXing.Net.Maui;

namespace AllaNix;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseDevExpress(useLocalization: true)
            .ConfigureFonts(fonts =>
            {
                // The second argument is the alias styles and XAML use as FontFamily; each file
                // must exist among the app's font resources.
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("GOTHIC.TTF", "CenturyGothicRegular");
                fonts.AddFont("GOTHICI.TTF", "CenturyGothicItalic");
                fonts.AddFont("GOTHICB.TTF", "CenturyGothicBold");
                fonts.AddFont("GOTHICBI.TTF", "CenturyGothicBoldItalic");
            })
            .UseBarcodeReader();
        return builder.Build();
	}
}
