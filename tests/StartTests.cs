/*
 * Checks what a fresh or reused device data folder shows at start: a settings popup that stays
 * open and refuses an unreachable or blank address, the password popup once an answering address
 * was saved, and the theme read from preferences.json.
 */
namespace Tests;

public class StartTests
{
    [Fact]
    public void FirstStartShowsSettingsAndRefusesAnUnreachableServer()
    {
        var device = new Device();
        Assert.Contains("popup PopupSettings (open)", device.Screen);
        Assert.Contains("alert \"Внимание\": Возможно, нет связи с сервером", device.Run("type tbIP 127.0.0.1:1", "tap BtnTestConnect"));
        // The address is blanked, and saving must fail the same way as with an unreachable one.
        Assert.Contains("alert \"Внимание\": Возможно, нет связи с сервером", device.Run("type tbIP  ", "tap ButtonSaveSettings"));
        Assert.Contains("popup PopupSettings (open)", device.Run("outside PopupSettings", "screen"));
    }

    [Fact]
    public void SavedAnsweringAddressOpensPasswordPopupAtNextStart()
    {
        using var server = new BackOffice();
        var first = Device.SignedIn(server);
        // A second Device on the first one's data folder acts as the app's next start.
        var screen = new Device(first.Data).Screen;
        Assert.Contains("popup PopupPassword (open)", screen);
        Assert.DoesNotContain("popup PopupSettings", screen);
    }

    [Fact]
    public void SavedThemeIsAppliedAtStart()
    {
        Assert.Equal(AppTheme.Dark, ((Application)new Device().Phone.Window.Parent).UserAppTheme);
        var data = Directory.CreateTempSubdirectory("allanix-phone").FullName;
        File.WriteAllText(Path.Combine(data, "preferences.json"), """{ "Theme": "1" }""");
        Assert.Equal(AppTheme.Light, ((Application)new Device(data).Phone.Window.Parent).UserAppTheme);
    }
}
