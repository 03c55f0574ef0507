/*
 * Drives MainPage and CameraPage through a scripted Device against a BackOffice server. Commands
 * such as type, tap, pick, scan, answer and screen return the text the phone showed. The tests
 * cover settings, sign-in, locations, roles, card charges and the balance check. Payments keeps
 * only the server's "payment:" lines, so a test sees exactly the charges the server booked, in
 * order. A new Device over an old device's Data starts the app again over the same saved files,
 * which is how persistence across a restart is checked.
 */
namespace Tests;

/// <summary>The jobs of MainPage and CameraPage, run in the phone host against the server stand-in.</summary>
public sealed class FrontDeskTests : IDisposable
{
    /// <summary>
    /// Each test gets its own server, so card balances start the same in every test.
    /// </summary>
    readonly BackOffice server = new();

    public void Dispose() => server.Dispose();

    string Payments => string.Join("\n", server.Output.Split('\n').Where(l => l.StartsWith("payment:")));

    [Fact]
    public void TestConnectionFillsThePickers()
    {
        var output = new Device().Run($"type tbIP {server.Address}", "tap BtnTestConnect", "screen");
        Assert.Contains("alert \"Внимание\": Всё прошло успешно", output);
        Assert.Contains("Picker pickerObjectSettings: [Клуб на Лесной, Клуб на Речной] selected: none", output);
        Assert.Contains("Picker pickerLocationSettings: [Все, VIP, Зал] selected: Все", output);
    }

    [Fact]
    public void SettingsAreRefusedUntilCompleteThenKeptAcrossARestart()
    {
        var device = new Device();
        // Port 1 on the local machine does not answer, so saving reports no connection. With a
        // reachable server but no object picked, the save is refused with its own alert.
        Assert.Contains("Возможно, нет связи с сервером", device.Run("type tbIP 127.0.0.1:1", "tap ButtonSaveSettings"));
        Assert.Contains("alert \"Внимание\": Выберите объект", device.Run($"type tbIP {server.Address}", "tap ButtonSaveSettings"));
        // After a complete save the settings popup is gone, and tapping outside the password popup
        // leaves it open.
        var saved = device.Run("pick pickerObjectSettings Клуб на Речной", "pick pickerLocationSettings VIP", "tap ButtonSaveSettings", "outside PopupPassword", "screen");
        Assert.DoesNotContain("alert", saved);
        Assert.Contains("popup PopupPassword (open)", saved);
        Assert.DoesNotContain("PopupSettings", saved);

        var restarted = new Device(device.Data);
        var settings = restarted.Run("type tbPassword 1111", "tap btnApplyPassword", "tap btnSettings", "screen");
        Assert.Contains($"Editor tbIP: {server.Address}", settings);
        Assert.Contains("selected: Клуб на Речной", settings);
        Assert.Contains("Picker pickerLocationSettings: [Все, VIP, Зал] selected: VIP", settings);
    }

    [Fact]
    public void ALocationTheServerNoLongerHasIsRefused()
    {
        var file = Path.Combine(Directory.CreateTempSubdirectory("backoffice").FullName, "hall-only.json");
        File.WriteAllText(file, """{ "Objects": [ { "ID": 1, "DisplayName": "Клуб на Лесной" } ], "Tables": [ { "ID": 1, "DisplayName": "Стол 1", "Location": "Зал", "Price": 300 } ] }""");
        // This server has only hall tables. The VIP location picked from the first server is
        // refused when saving against it, so the location is checked against the server at the
        // typed address.
        using var hallOnly = new BackOffice(file);
        var device = new Device();
        device.Run($"type tbIP {server.Address}", "tap BtnTestConnect", "pick pickerObjectSettings Клуб на Лесной", "pick pickerLocationSettings VIP");
        Assert.Contains("alert \"Внимание\": Выберите расположение", device.Run($"type tbIP {hallOnly.Address}", "tap ButtonSaveSettings"));
    }

    [Fact]
    public void SignInShowsTheUserAndTheTablesOfTheLocation()
    {
        var device = Device.SignedIn(server);
        Assert.Contains("alert \"Внимание\": Возможно, пароль введен неверно", device.Run("tap btnChangeUser", "type tbPassword 0000", "tap btnApplyPassword"));
        var screen = device.Run("type tbPassword 1111", "tap btnApplyPassword", "screen");
        Assert.Contains("page MainPage \"Анна (администратор)\"", screen);
        Assert.Contains("Button btnDetectedPartner: Проверка баланса", screen);
        Assert.Contains("Button btnLastDevice: Последнее место", screen);
        Assert.Contains("CollectionView listTables: 2 items\n    [0] Стол 1 | Зал | 300\n    [1] Стол 2 | Зал | 300", screen);
        // Signed in with location "Все", all three tables are listed instead of the two hall
        // tables.
        Assert.Contains("CollectionView listTables: 3 items", Device.SignedIn(server, location: "Все").Screen);

        var file = Path.Combine(Directory.CreateTempSubdirectory("backoffice").FullName, "no-tables.json");
        // A user exists but Tables is null, so signing in shows the no-connection alert and keeps
        // the password popup open.
        File.WriteAllText(file, """{ "Users": [ { "ID": 1, "DisplayName": "Анна", "RoleID": 1, "Password": "1111" } ], "Tables": null }""");
        using var noTables = new BackOffice(file);
        var data = Directory.CreateTempSubdirectory("allanix-phone").FullName;
        // Only ipPort is seeded in preferences.json, which is enough for the app to reach this
        // server when it starts.
        File.WriteAllText(Path.Combine(data, "preferences.json"), $$"""{ "ipPort": "{{noTables.Address}}" }""");
        screen = new Device(data).Run("type tbPassword 1111", "tap btnApplyPassword", "screen");
        Assert.Contains("alert \"Внимание\": Возможно, нет связи с сервером", screen);
        Assert.Contains("popup PopupPassword (open)", screen);
    }

    [Fact]
    public void ChangedLocationFiltersTheTilesAndIsKept()
    {
        var device = Device.SignedIn(server);
        // The picked location shows on the toolbar button and leaves the one VIP table at 500. A
        // restart over the same data still lists only that table.
        var screen = device.Run("tap btnChangeObject", "pick pickerObject VIP", "tap ButtonSaveObject", "screen");
        Assert.Contains("toolbar btnChangeObject: VIP \\n(сменить)", screen);
        Assert.Contains("CollectionView listTables: 1 items\n    [0] VIP 1 | VIP | 500", screen);
        Assert.Contains("CollectionView listTables: 1 items", new Device(device.Data).Run("type tbPassword 1111", "tap btnApplyPassword", "screen"));
    }

    [Fact]
    public void ChangeUserHidesTheTilesAndAsksForThePassword()
    {
        var screen = Device.SignedIn(server).Run("tap btnChangeUser", "screen");
        Assert.DoesNotContain("listTables", screen);
        Assert.Contains("popup PopupPassword (open)", screen);
    }

    [Fact]
    public void SettingsAreOnlyForRolesUpToTwo()
    {
        // Password 2222 belongs to a user with role 3, who is refused. The default sign-in opens
        // settings with the saved object and the hall location selected.
        var cashier = Device.SignedIn(server, "2222");
        Assert.Contains("alert \"Внимание\": У вас нет прав для доступа к настройкам.", cashier.Run("tap btnSettings"));
        Assert.DoesNotContain("PopupSettings", cashier.Screen);
        var settings = Device.SignedIn(server).Run("tap btnSettings", "screen");
        Assert.Contains("popup PopupSettings (open)", settings);
        Assert.Contains("selected: Клуб на Лесной", settings);
        Assert.Contains("selected: Зал", settings);
    }

    [Fact]
    public void PrepaidBalanceCoversTheTable()
    {
        var device = Device.SignedIn(server);
        // Table 1 costs 300. The scanned "10-01" is charged as card 1001 from prepaid alone, which
        // drops to 700, while the bonus stays at 50.
        var output = device.Run("tile listTables 0", "scan 10-01", "screen");
        Assert.Contains("alert \"Успешно\": Продолжить сканирование? [Продолжить | Выйти] -> Продолжить", output);
        Assert.Contains("Label lbl: 1 человек запущено", output);
        Assert.Equal("payment: card 1001 prepaid -300.00 [Table:Стол 1] -> prepaid 700.00, bonus 50.00", Payments);
        // After the Выйти answer, the run ends back on MainPage despite the later scan and typed
        // card.
        Assert.Contains("page MainPage", device.Run("answer Выйти", "scan 1003", "tap btnCardNumber", "type tbCardNumber 1002", "tap btnAcceptCardNumber", "screen"));
    }

    [Fact]
    public void PrepaidIsEmptiedAndBonusPaysTheRest()
    {
        var device = Device.SignedIn(server);
        // Card 1002 holds prepaid 120 and bonus 500. Prepaid is emptied first (120 → 0), and the
        // remaining 180 comes from bonus (500 → 320), booked as two payment lines.
        device.Run("tile listTables 0", "tap btnCardNumber", "type tbCardNumber 1002", "tap btnAcceptCardNumber");
        Assert.Equal("payment: card 1002 prepaid -120.00 [Table:Стол 1] -> prepaid 0.00, bonus 500.00\n" +
                     "payment: card 1002 bonus -180.00 [Table:Стол 1] -> prepaid 0.00, bonus 320.00", Payments);
        device.Run("back", "tile listTables 1", "scan 1002");
        // On table 2 the card's prepaid is 0, so all 300 comes from bonus: 320 → 20.
        Assert.EndsWith("payment: card 1002 bonus -300.00 [Table:Стол 2] -> prepaid 0.00, bonus 20.00", Payments);
        device.Run("scan 1004");
        // Card 1004's prepaid stays at -50, and the whole 300 is taken from bonus, leaving 100.
        Assert.EndsWith("payment: card 1004 bonus -300.00 [Table:Стол 2] -> prepaid -50.00, bonus 100.00", Payments);
    }

    [Fact]
    public void TooLittleBalanceOrAnUnknownCardChargesNothing()
    {
        var device = Device.SignedIn(server);
        var output = device.Run("tile listTables 0", "scan 1003", "scan 9999", "tap btnCardNumber", "tap btnAcceptCardNumber", "screen");
        // Card 1003 holds 30 against a price of 300. It, the unknown card and an empty typed
        // number charge nothing, and detection is back on afterwards.
        Assert.Contains("alert \"Баланс клиента недостаточен\": Стоимость 300.00 На балансе 30.00", output);
        Assert.Contains("alert \"Ой\": Клиент с картой 9999 не найден", output);
        Assert.Contains("detecting True", output);
        Assert.Empty(Payments);

        using var refusing = new RefusingBackOffice();
        // Settings.ipPort is static, so this points the running app at a refusing server
        // mid-session.
        AllaNix.Settings.ipPort = refusing.Address;
        output = device.Run("scan 1001", "scan 1001", "screen");
        // Each failed scan gives its own no-connection alert, and the second is not treated as a
        // repeat: a failed charge does not mark the card as read.
        Assert.Equal(2, output.Split("alert \"Внимание\": Возможно, нет связи с сервером").Length - 1);
        Assert.DoesNotContain("ПОВТОР", output);
        Assert.Contains("Label lbl: Считайте карту", output);
        Assert.Contains("detecting True", output);
    }

    [Fact]
    public void ACardReadTwiceAsksBeforeChargingAgain()
    {
        var device = Device.SignedIn(server);
        // The first scan charges once. The repeat question answered Отменить charges nothing, and
        // detection resumes.
        var cancelled = device.Run("tile listTables 0", "scan 1001", "answer Отменить", "scan 1001", "screen");
        Assert.Contains("alert \"ПОВТОР\": КАРТА УЖЕ БЫЛА СЧИТАНА. ПРОДОЛЖИТЬ? [Продолжить | Отменить] -> Отменить", cancelled);
        Assert.Contains("detecting True", cancelled);
        Assert.Single(Payments.Split('\n'));
        device.Run("answer Продолжить", "scan 1001");
        // Continuing at the repeat question charges again, prepaid 700 → 400, and the counter
        // reaches 2.
        Assert.EndsWith("prepaid -300.00 [Table:Стол 1] -> prepaid 400.00, bonus 50.00", Payments);
        Assert.Contains("Label lbl: 2 человек запущено", device.Screen);
    }

    [Fact]
    public void LastPlaceReopensTheLastTable()
    {
        var device = Device.SignedIn(server);
        // With no table opened yet, the last-place button leaves MainPage showing.
        Assert.Contains("page MainPage", device.Run("tap btnLastDevice", "screen"));
        // After opening table 2 and going back, the button reopens table 2. The scan is charged
        // there, and the phone vibrates for 500 ms.
        var output = device.Run("tile listTables 1", "back", "tap btnLastDevice", "scan 1001");
        Assert.Contains("Стол 2", Payments);
        Assert.Contains("vibrate 500 ms", output);
    }

    [Fact]
    public void BalanceCheckShowsTheCardsBalanceAndTorchToggles()
    {
        var device = Device.SignedIn(server);
        var output = device.Run("tap btnDetectedPartner", "scan 1002", "tap 💡включить фонарик", "screen");
        // Available is prepaid 120 + bonus 500 = 620 for card 1002, and a balance check books no
        // payment.
        Assert.Contains("alert \"Баланс клиента \": Доступно 620.00 Из них бонусных 500.00", output);
        Assert.Contains("detecting True, torch True", output);
        Assert.Empty(Payments);
    }
}
