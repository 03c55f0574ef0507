using System.Collections.ObjectModel;
using AllaNix;
using AllaNix.ItemsData;
using AllaNix.Views;
using SQLite;

namespace Tests;

/// <summary>The stock-count and goods-lookup pages, run in the phone host against the server stand-in.</summary>
public sealed class StockTests : IDisposable
{
    readonly BackOffice server = new();

    public void Dispose() => server.Dispose();

    static SQLiteConnection Store => (SQLiteConnection)typeof(AllaNix.DataBase.Database)
        .GetField("connection", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(App.Database);

    static Operations Row(int docNumber, int goodId, decimal real, decimal counted) =>
        new() { DocNumber = docNumber, OperType = 4, ObjectID = 1, GoodID = goodId, Code = goodId.ToString(), DisplayName = "Товар " + goodId, RealQuantity = real, CurrentQuantity = counted };

    static string Open(Device device, Page page)
    {
        device.Phone.Loop.Run(() => ((NavigationPage)device.Phone.Window.Page).PushAsync(page));
        return device.Screen;
    }

    [Fact]
    public void CountingStoresTheReferenceDataAndOpensTheNextDocument()
    {
        var device = Device.SignedIn(server);
        Store.DeleteAll<Operations>();
        Store.Insert(Row(5, 1, 1, 1));
        Store.InsertOrReplace(new UsersItems { ID = 99, DisplayName = "уволен" });
        var screen = device.Run("tap Пересчёт товара", "screen");
        Assert.Contains("page RevisionPage", screen);
        Assert.Equal(6, typeof(RevisionPage).GetField("DocNumber", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(device.Phone.Top));
        Assert.Equal("Игорь (кассир)", App.Database.GetUser(2).DisplayName);
        Assert.Null(App.Database.GetUser(99));
        Assert.Equal(3, Store.Table<TablesItems>().Count());
        Assert.Equal(2, Store.Table<ObjectItems>().Count());
    }

    [Fact]
    public void StockGridShowsTheRowsAndBothQuantitySums()
    {
        var device = Device.SignedIn(server);
        var screen = Open(device, new RevisionPage(new ObservableCollection<Operations> { Row(3, 7, 2, 1.5m), Row(3, 8, 4, 4) }));
        Assert.Contains("| 7. Товар 7 | 2 | 1.5 |", screen);
        Assert.Contains("| 8. Товар 8 | 4 | 4 |", screen);
        Assert.Contains("totals:  | 6.000 | 5.500", screen);
    }

    [Fact]
    public void ClosingSendsKeepsOrDeletesTheDocumentAsChosen()
    {
        var device = Device.SignedIn(server);
        Store.DeleteAll<Operations>();
        var rows = new[] { Row(9, 7, 2, 1), Row(9, 8, 4, 3) };
        Store.InsertAll(rows);
        Open(device, new RevisionPage(new ObservableCollection<Operations>(rows)));
        Assert.Contains("page RevisionPage", device.Run("answer Отмена", "tap btnSaveOperation", "screen"));
        Assert.Contains("page FriendPage", device.Run("tap +", "screen"));
        device.Run("back", "answer Отправить и удалить с устройства", "tap btnSaveOperation");
        Assert.Contains("operation saved: object 1, type 4, 2 rows", server.Output);
        Assert.Contains("document 9, good 8, quantity 3.000, user 1", server.Output);
        Assert.Equal(0, App.Database.GetMaxDocNumber(4, 1));
        Assert.Contains("page MainPage", device.Screen);
        Open(device, new RevisionPage(new ObservableCollection<Operations> { Row(10, 7, 1, 1) }));
        device.Run("answer Не отправлять, просто закрыть документ", "tap btnSaveOperation");
        Assert.DoesNotContain("document 10", server.Output);
        Assert.Contains("page MainPage", device.Screen);
    }

    [Fact]
    public void GoodsLookupShowsTheGoodsGridsAndTogglesThePrices()
    {
        var device = Device.SignedIn(server);
        var screen = device.Run("tap Поиск товара", "screen");
        Assert.Contains("DataGridView dgvQuantity: 0 rows", screen);
        Assert.DoesNotContain("dgvPrices", screen);
        Assert.Contains("| Ценовая группа | Цена |", device.Run("tap Цены", "screen"));
        Assert.DoesNotContain("PopupQuantities", device.Run("tap Цены", "screen"));
        Assert.Contains("Entry tbBarcode: \n", device.Run("type tbBarcode 4600000000011", "enter tbBarcode", "screen"));
    }
}
