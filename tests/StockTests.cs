using System.Collections.ObjectModel;
using AllaNix;
using AllaNix.ItemsData;
using AllaNix.Views;
using SQLite;

namespace Tests;

/// <summary>The stock-count and goods-lookup pages, run in the phone host against the server stand-in.</summary>
public sealed class StockTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so every test gets its
    /// own server process and port.
    /// </summary>
    readonly BackOffice server = new();

    public void Dispose() => server.Dispose();

    /// <summary>
    /// Reads the private connection field of App.Database by reflection, so renaming that field
    /// breaks every test here.
    /// </summary>
    static SQLiteConnection Store => (SQLiteConnection)typeof(AllaNix.DataBase.Database)
        .GetField("connection", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(App.Database);

    /// <summary>
    /// Row(9, 8, 4, 3) gives good 8 with code "8", name "Товар 8", real quantity 4 and counted 3,
    /// in document 9 of type 4 for venue 1.
    /// </summary>
    static Operations Row(int docNumber, int goodId, decimal real, decimal counted) =>
        new() { DocNumber = docNumber, OperType = 4, ObjectID = 1, GoodID = goodId, Code = goodId.ToString(), DisplayName = "Товар " + goodId, RealQuantity = real, CurrentQuantity = counted };

    static string Open(Device device, Page page)
    {
        // The push runs on the host's loop, and the screen is read only after it.
        device.Phone.Loop.Run(() => ((NavigationPage)device.Phone.Window.Page).PushAsync(page));
        return device.Screen;
    }

    [Fact]
    public void CountingAddsGoodsByBarcodeStoresTheRowsAndNumbersPerVenue()
    {
        var device = Device.SignedIn(server, location: "Все", venue: "Клуб на Речной");
        Store.DeleteAll<Operations>();
        // Venue 1 already has document 5 and venue 2 has document 2, so the new count for venue 2
        // must be numbered 3, regardless of the higher number at venue 1.
        Store.Insert(Row(5, 1, 1, 1));
        Store.Insert(new Operations { DocNumber = 2, OperType = 4, ObjectID = 2, GoodID = 1 });
        // A local user the server does not know; opening the count page must drop it, while user 2
        // and three tables arrive from the server.
        Store.InsertOrReplace(new UsersItems { ID = 99, DisplayName = "уволен" });
        device.Run("tap Пересчёт товара");
        Assert.Equal("Игорь (кассир)", App.Database.GetUser(2).DisplayName);
        Assert.Null(App.Database.GetUser(99));
        Assert.Equal(3, Store.Table<TablesItems>().Count());
        // The first barcode scanned twice makes one row counted 2, the second makes a row counted
        // 1, and the unknown 123 alerts without adding a row.
        var entered = device.Run("type tbBarcode 4600000000011", "enter tbBarcode", "type tbBarcode 4600000000011", "enter tbBarcode",
            "type tbBarcode 4600000000028", "enter tbBarcode", "type tbBarcode 123", "enter tbBarcode", "screen");
        Assert.Contains("alert \"Ой\": Товар со штрихкодом 123 не найден", entered);
        Assert.Contains("DataGridView dgvOperations: 2 rows", entered);
        Assert.Contains("| 101. Чай чёрный | 12 | 2 |", entered);
        Assert.Contains("| 102. Вода 0,5 л | 30 | 1 |", entered);
        // 42 is 12 + 30 and 3 is 2 + 1, the column sums of the two rows.
        Assert.Contains("totals:  | 42.000 | 3.000", entered);
        Assert.Equal(new[] { "1:2:90", "2:1:50" }, Store.Table<Operations>().Where(o => o.ObjectID == 2 && o.DocNumber == 3).ToList()
            .Select(o => $"{o.GoodID}:{o.CurrentQuantity}:{o.PriceOut}"));
    }

    [Fact]
    public void ClosingSendsKeepsOrDeletesTheDocumentAsChosen()
    {
        var device = Device.SignedIn(server);
        Store.DeleteAll<Operations>();
        var rows = new[] { Row(9, 7, 2, 1), Row(9, 8, 4, 3) };
        Store.InsertAll(rows);
        Open(device, new RevisionPage(new ObservableCollection<Operations>(rows)));
        // The queued answer cancels the close, so the page stays.
        Assert.Contains("page RevisionPage", device.Run("answer Отмена", "tap btnSaveOperation", "screen"));
        Assert.Contains("page FriendPage", device.Run("tap +", "screen"));
        // An unreachable address makes the send fail, so document 9 must stay on the device.
        Settings.ipPort = "127.0.0.1:1";
        var refused = device.Run("back", "answer Отправить и удалить с устройства", "tap btnSaveOperation", "screen");
        Assert.Contains("alert \"Внимание\": Возможно, нет связи с сервером", refused);
        Assert.Contains("page RevisionPage", refused);
        Assert.Equal(9, App.Database.GetMaxDocNumber(4, 1));
        Settings.ipPort = server.Address;
        device.Run("answer Отправить и удалить с устройства", "tap btnSaveOperation");
        Assert.Contains("operation saved: object 1, type 4, 2 rows", server.Output);
        // The quantity sent is the counted 3, not the real 4.
        Assert.Contains("document 9, good 8, quantity 3.000, user 1", server.Output);
        // Zero means no document of this type remains for venue 1.
        Assert.Equal(0, App.Database.GetMaxDocNumber(4, 1));
        Assert.Contains("page MainPage", device.Screen);
        // Document 10 lives only in the page's collection; closing without sending must leave the
        // server log without it.
        Open(device, new RevisionPage(new ObservableCollection<Operations> { Row(10, 7, 1, 1) }));
        device.Run("answer Не отправлять, просто закрыть документ", "tap btnSaveOperation");
        Assert.DoesNotContain("document 10", server.Output);
        Assert.Contains("page MainPage", device.Screen);
    }

    [Fact]
    public void GoodsLookupShowsTheFoundGoodAndAlertsAnUnknownBarcode()
    {
        var device = Device.SignedIn(server);
        var screen = device.Run("tap Поиск товара", "type tbBarcode 4600000000011", "enter tbBarcode", "screen");
        Assert.Contains("Entry tbBarcode: \n  Label -: Чай чёрный\n  Label -: Код\n  Label -: 101\n  Label -: Штрихкод\n  Label -: 4600000000011", screen);
        Assert.Contains("| Клуб на Речной | 7.000 |", screen);
        Assert.DoesNotContain("dgvPrices", screen);
        // The expected price is formatted with the current culture, so the check does not depend
        // on the machine's currency settings.
        Assert.Contains($"| Клубная | {75m:C2} |", device.Run("tap Цены", "screen"));
        Assert.DoesNotContain("PopupQuantities", device.Run("tap Цены", "screen"));
        // An unknown barcode alerts but keeps the previously found good on screen.
        screen = device.Run("type tbBarcode 999", "enter tbBarcode", "screen");
        Assert.Contains("alert \"Ой\": Товар со штрихкодом 999 не найден", screen);
        Assert.Contains("Label -: Чай чёрный", screen);
    }
}
