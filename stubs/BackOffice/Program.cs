// Stand-in for the venue's back-office server that the app talks to over HTTP. It serves the
// venues, users, tables, goods with their barcodes and guests' card accounts of backoffice.json (read once at
// start, then kept in memory), signs users in by password, applies charges to the card balances
// and keeps the documents it is sent, printing a line for each change it makes.
// Start: dotnet run --project stubs/BackOffice -- --urls http://127.0.0.1:5002 [--data other.json]
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();

var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
var file = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "backoffice.json");
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(file), options);
var gate = new object();

app.MapGet("/api/checksettings", () => Results.Ok());
app.MapGet("/api/objects", () => data.Objects);
app.MapGet("/api/users", () => data.Users);
app.MapGet("/api/tables", () => data.Tables);
app.MapGet("/api/allbarcodes", () => data.Barcodes);

app.MapGet("/api/goods/{barcode}", (string barcode) =>
    data.Barcodes.FirstOrDefault(b => b.Barcode == barcode) is { } known && data.Goods.FirstOrDefault(g => g.ID == known.GoodID) is { } good
        ? Results.Ok(good) : Results.NotFound());

app.MapPost("/api/users", (User request) =>
    data.Users.FirstOrDefault(u => u.Password == request.Password) is { } user ? Results.Ok(user) : Results.NotFound());

app.MapGet("/api/partners/{card}", (string card) =>
{
    lock (gate)
        return data.Partners.FirstOrDefault(p => p.Card == card) is { } partner ? Results.Ok(partner) : Results.NotFound();
});

app.MapPost("/api/partners", (Payments payments) =>
{
    lock (gate)
    {
        foreach (var (part, kind) in new[] { (payments.PrePay, "prepaid"), (payments.Bonus, "bonus") })
        {
            if (part == null)
                continue;
            var partner = data.Partners.FirstOrDefault(p => p.ID == part.PartnerID);
            if (partner == null)
                return Results.NotFound();
            if (kind == "prepaid")
                partner.BalancePrePayment += part.Sum;
            else
                partner.BalanceBonuses += part.Sum;
            Console.WriteLine($"payment: card {partner.Card} {kind} {part.Sum:0.00} {part.Note} -> prepaid {partner.BalancePrePayment:0.00}, bonus {partner.BalanceBonuses:0.00}");
        }
        return Results.Ok();
    }
});

app.MapPost("/api/saveoperation", (int objectid, int opertype, List<OperationRow> rows) =>
{
    lock (gate)
    {
        data.Operations.AddRange(rows);
        Console.WriteLine($"operation saved: object {objectid}, type {opertype}, {rows.Count} rows");
        foreach (var row in rows)
            Console.WriteLine($"  document {row.DocNumber}, good {row.GoodID}, quantity {row.Quantity:0.000}, user {row.UserID}");
    }
    return Results.Ok();
});

app.Run();

class Data
{
    public List<Venue> Objects { get; set; } = new();
    public List<User> Users { get; set; } = new();
    public List<Table> Tables { get; set; } = new();
    public List<Partner> Partners { get; set; } = new();
    public List<GoodBarcode> Barcodes { get; set; } = new();
    public List<Good> Goods { get; set; } = new();
    public List<OperationRow> Operations { get; set; } = new();
}

record Venue(int ID, string DisplayName, int PriceGroupId);
record User(int ID, string DisplayName, int RoleID, string Password);
record Table(int ID, string DisplayName, string Location, decimal Price);
record GoodBarcode(int ID, int GoodID, string Barcode);
record Good(int ID, string DisplayName, string Code, string Barcode, string MeasureMain, decimal RealQuantity, decimal PriceIn, decimal PriceOut,
    List<GoodQuantity> QuantitiesItem, List<GoodPrice> PricesItem);
record GoodQuantity(string ObjectName, decimal Quantity);
record GoodPrice(string PriceGroupName, decimal Price);

class Partner
{
    public string Card { get; set; }
    public int ID { get; set; }
    public decimal BalanceBonuses { get; set; }
    public decimal BalancePrePayment { get; set; }
}

record Payment(int PartnerID, decimal Sum, string Note);
record Payments(Payment PrePay, Payment Bonus);
record OperationRow(int ObjectID, int OperType, int DocNumber, int GoodID, decimal Quantity, decimal PriceOut, decimal Pricein, int UserID);
